/// <summary>
/// 卡牌预览（未拥有时查看配置）
/// </summary>
public class TrumpPreView : ViewController
{
    public UIText Name;
    public UIImage Icon;
    public UIImage Quality;
    public UIImage Element;
    public UIText HP;
    public UIText ATK;
    public UIText SPD;
    public UIText SkillName;
    public UIText SkillDes;
    public UIText MasterSkillDes;
    public UIText AidSkillDes;
    public UIText TrumpDes;
    private TrumpConfig _config;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    /// <summary>
    /// Only stores the config; RefreshUI returns at once while it is null, so the fields stay as
    /// they were until this is set and the view refreshes.
    /// </summary>
    public void SetConfig(TrumpConfig config)
    {
        _config = config;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        if (_config == null)
        {
            return;
        }
        Name.text = _config.trump_name;
        Icon.spriteInfo = _config.GetIconBig();
        Quality.spriteInfo = _config.GetRarityIcon();
        Element.spriteInfo = _config.GetElementIcon();
        HP.text = _config.hp.ToString();
        ATK.text = _config.attack.ToString();
        SPD.text = _config.speed.ToString();
        TrumpDes.text = _config.description;
        // A missing skill leaves both the skill name and its description empty.
        var skill = ConfigModel<SkillConfig>.Get(_config.skill_id, true);
        SkillName.text = skill != null ? skill.skill_name : string.Empty;
        SkillDes.text = skill != null ? skill.description : string.Empty;
        // A missing master skill shows a fixed TextConfig text in its place, while a missing sub
        // skill just leaves its text empty.
        MasterSkillDes.text = _config.MasterSkill != null ? _config.MasterSkill.description : TextConfig.Tr(10500009);
        AidSkillDes.text = _config.SubSkill != null ? _config.SubSkill.description : string.Empty;
    }
}

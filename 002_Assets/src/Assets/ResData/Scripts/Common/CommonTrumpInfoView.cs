/*
 * Dialog that shows a trump card's name, element, HP, attack, speed, main skill with an optional
 * second description, and aid and master sub-skills. The SetInfo overloads all funnel into the
 * TrumpConfig overload. It stores the config in mTrumpConfig, then fills the common info before
 * the skills. The uid overload resolves a TrumpModel and the id overload resolves a config. Stars
 * are hidden every time the view is enabled and are lit only by the TrumpModel overload, after the
 * config has been applied.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 卡片信息查看页面
/// </summary>
public class CommonTrumpInfoView : ViewController
{
    public UIText Name;
    public UIImage[] Stars;
    public UIImage Element;
    public UIText HP;
    public UIText ATK;
    public UIText SPD;
    public UIText SkillName;
    public UIText SkillTime;
    public SkillIcon Skill;
    public UIText SkillDes1;
    public GameObject Skill2Go;
    public UIText SkillDes2;
    public GameObject AidSkillGo;
    public UIText AidSkillDes;
    public UIText AidSkillCount;
    public GameObject MasterSkillGo;
    public UIText MasterSkillDes;
    public UIText MasterSkillCount;
    public UIText TrumpDes;

    protected TrumpConfig mTrumpConfig;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Clearing the stars here means that opens from a config or id show none, instead of
        // leftovers from a previous card.
        for (int i = 0, len = Stars.Length; i < len; i++)
        {
            Stars[i].enabled = false;
        }
    }
    public void SetInfo(string uid)
    {
        SetInfo(UserModel<TrumpModel, TrumpConfig>.Get(uid));
    }

    public void SetInfo(int id)
    {
        mTrumpConfig = ConfigModel<TrumpConfig>.Get(id, true);
        SetInfo(mTrumpConfig);
    }

    public void SetInfo(TrumpConfig cfg)
    {
        mTrumpConfig = cfg;
        // A null config stops before any widget is touched, but mTrumpConfig has already been
        // overwritten with null.
        if (mTrumpConfig == null)
            return;
        SetTrumpCommonInfo();
        SetTrumpSkillsInfo();
    }

    public void SetInfo(TrumpModel model)
    {
        if (model == null)
            return;
        SetInfo(model.Config);

        for (int i = 0, len = Stars.Length; i < len; i++)
        {
            // Star images are lit up to the model's star level. For example, star 3 with five
            // images enables indexes 0, 1 and 2.
            Stars[i].enabled = model.star > i;
        }

    }

    /// <summary>
    /// 设置卡牌通用信息
    /// </summary>
    protected void SetTrumpCommonInfo()
    {
        Name.text = mTrumpConfig.trump_name;
        Element.spriteInfo = mTrumpConfig.GetElementIcon();
        HP.SetText(mTrumpConfig.hp);
        ATK.SetText(mTrumpConfig.attack);
        SPD.SetText(mTrumpConfig.speed);
    }

    /// <summary>
    /// 设置卡牌技能信息
    /// </summary>
    protected void SetTrumpSkillsInfo()
    {
        SkillConfig skill = ConfigModel<SkillConfig>.Get(mTrumpConfig.skill_id, true);

        SkillName.text = skill.skill_name;
        SkillDes1.text = skill.description;
        // The power value gets a seconds suffix, so power 12 shows as "12s".
        SkillTime.text = string.Format("{0}s", skill.power);
        if (string.IsNullOrEmpty(skill.description2))
        {
            Skill2Go.SetActiveEx(false);
        }
        else
        {
            Skill2Go.SetActiveEx(true);
            var rect = SkillDes1.transform.parent as RectTransform;
            var rect2 = Skill2Go.transform as RectTransform;
            // Places the second description 8 units below the first, using SkillDes1's preferred
            // height. This is why SkillDes1's text must be set first. For example, with the parent
            // at y -100 and text height 40, the result is y -148.
            rect2.anchoredPosition = rect.anchoredPosition - Vector2.up * (SkillDes1.preferredHeight + 8);

            SkillDes2.text = skill.description2;
        }

        Skill.SetConfig(skill, null, false);

        SubSkillConfig assistance = null;
        SubSkillConfig master = null;
        // Sub-skills of type 3 become master and type 4 become aid; any other type is ignored and
        // missing configs are skipped. A later entry of the same type overwrites an earlier one.
        foreach (var item in mTrumpConfig.SubSkillId)
        {
            var skillconfig = ConfigModel<SubSkillConfig>.Get(item, true);
            if (skillconfig == null)
                continue;
            if (skillconfig.skill_type == 3)
            {
                master = skillconfig;
            }
            else if (skillconfig.skill_type == 4)
            {
                assistance = skillconfig;
            }
        }

        // Each sub-skill section is hidden whenever no matching sub-skill was found, so no stale
        // text from another card remains visible.
        if (assistance != null)
        {
            AidSkillGo.SetActiveEx(true);
            AidSkillDes.text = assistance.description;
        }
        else
        {
            AidSkillGo.SetActiveEx(false);
        }

        if (master != null)
        {
            MasterSkillGo.SetActiveEx(true);
            MasterSkillDes.text = master.description;
        }
        else
        {
            MasterSkillGo.SetActiveEx(false);
        }
        TrumpDes.text = mTrumpConfig.description;
    }


}

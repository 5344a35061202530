using LitJson;

public class SkillEffectConfig : ConfigModel<SkillEffectConfig>
{
    /// <summary>
    /// Buff编号
    /// </summary>
    public int buff_id;
    /// <summary>
    /// Buff名字
    /// </summary>
    public string buff_name;
    /// <summary>
    /// 描述
    /// </summary>
    public string description;
    /// <summary>
    /// Buff生效条件
    /// </summary>
    public Condition AfterEffectCondition;
    /// <summary>
    /// Buff类型
    /// </summary>
    public int type;
    /// <summary>
    /// 对boss无效
    /// </summary>
    public int is_boss_resist;
    /// <summary>
    /// 是否可删除
    /// </summary>
    public int relieve_enabled;
    /// <summary>
    /// 是否可叠加
    /// </summary>
    public int is_overlying;
    /// <summary>
    /// 属性-百分比
    /// </summary>
    public Operation PropertyRate;
    /// <summary>
    /// 间隔时间
    /// </summary>
    public int interval;
    /// <summary>
    /// 持续时间
    /// </summary>
    public int duration;
    /// <summary>
    /// Buff优先级
    /// </summary>
    public int priority;
    /// <summary>
    /// Buff图标
    /// </summary>
    public int resource_id;
    /// <summary>
    /// Buff动画
    /// </summary>
    public string buff_anim;
    /// <summary>
    /// 添加Buff时特效
    /// </summary>
    public string buffeffect_add;
    /// <summary>
    /// 存在Buff时的特效
    /// </summary>
    public string buffeffect_running;
    /// <summary>
    /// 移除Buff时的特效
    /// </summary>
    public string buff_effect_remove;
    /// <summary>
    /// 游戏者身上动画
    /// </summary>
    public int anime_player;
    /// <summary>
    /// BUFF生效时怪物身上动画
    /// </summary>
    public int anime_target;
    /// <summary>
    /// 对boss生效时的特效
    /// </summary>
    public string buffeffect_trigger;

    public SpriteInfo GetIcon()
    {
        var icon = ConfigModel<ResourcesConfig>.Get(resource_id);

        if (null == icon)
        {
            return Loader.GetSpriteInfo(PathInfo.ImageBuffPath + "icon_buff1");
        }
        var si = Loader.GetSpriteInfo(PathInfo.ImageBuffPath + icon.icon);

        if (null == si)
        {
            si = Loader.GetSpriteInfo(PathInfo.ImageBuffPath + "icon_buff1");
        }

        return si;
    }
}

/*
 * Fills a detail panel for one TrumpConfig. It shows the name, element, stats and icon, then the
 * main skill, an optional second description and the aid and master sub-skills looked up through
 * ConfigModel. It also resets the scroll content to a fixed start offset.
 */
using UnityEngine;
using UnityEngine.UI;
public class TrumpBookInfoView : SubBookIntroduceInfoView<TrumpConfig> {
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
    public ScrollRect ScrollRect;
    /// <summary>
    /// Restored for each new config so the panel opens at the same scroll offset instead of keeping
    /// the previous entry's offset.
    /// </summary>
    private Vector2 mStartVec2 = new Vector2(0f, 125f);
    public override void SetBookConfig(TrumpConfig config) {
        base.SetBookConfig(config);
        // On null, the fields here keep their previous values.
        if (config != null) {
            SetNameText(config.trump_name);
            Element.spriteInfo = config.GetElementIcon();
            HP.text = mBookConfig.hp.ToString();
            ATK.text = mBookConfig.attack.ToString();
            SPD.text = mBookConfig.speed.ToString();
            SetBupEffect();
            BookHelper.SetTrumpIcon(Icon, config);
            ScrollRect.content.anchoredPosition = mStartVec2;
        }
    }
    private void SetBupEffect() {
        // Expects skill_id to resolve to a SkillConfig, which is read below without a check.
        SkillConfig skillConfig = ConfigModel<SkillConfig>.Get(mBookConfig.skill_id);
        SkillName.text = skillConfig.skill_name;
        SkillDes1.text = skillConfig.description;
        // power is shown as seconds, e.g. 12 becomes "12s".
        SkillTime.text = string.Format("{0}s", skillConfig.power);
        if (string.IsNullOrEmpty(skillConfig.description2)) {
            Skill2Go.SetActiveEx(false);
        } else {
            Skill2Go.SetActiveEx(true);
            // Places the second block under the first: it moves down from the first block's parent
            // by its text's preferred height plus 8, so a height of 60 puts it 68 below.
            RectTransform rect = (RectTransform)SkillDes1.transform.parent;
            RectTransform rectT = (RectTransform)Skill2Go.transform;
            rectT.anchoredPosition = rect.anchoredPosition - Vector2.up * (SkillDes1.preferredHeight + 8);
            SkillDes2.text = skillConfig.description2;
        }
        Skill.SetConfig(skillConfig);
        SubSkillConfig aidSkillConfig = null;
        SubSkillConfig masterSkillConfig = null;
        // Ids with no config are skipped. Type 3 fills the master slot, type 4 the aid slot, and
        // others are ignored. A later id of the same type overwrites an earlier one, so only the
        // last is shown.
        foreach (var i in mBookConfig.SubSkillId) {
            SubSkillConfig config = ConfigModel<SubSkillConfig>.Get(i);
            if (config == null) {
                continue;
            }
            if (config.skill_type == 3) {
                masterSkillConfig = config;
            } else if (config.skill_type == 4) {
                aidSkillConfig = config;
            }
        }
        // Each sub-skill block is hidden when no match was found, so text from an earlier trump is
        // not shown.
        if (aidSkillConfig != null) {
            AidSkillGo.SetActiveEx(true);
            AidSkillDes.text = aidSkillConfig.description;
        } else {
            AidSkillGo.SetActiveEx(false);
        }
        if (masterSkillConfig != null) {
            MasterSkillGo.SetActiveEx(true);
            MasterSkillDes.text = masterSkillConfig.description;
        } else {
            MasterSkillGo.SetActiveEx(false);
        }
        TrumpDes.text = mBookConfig.description;
    }
}

/*
 * Fills a large detail card for one trump model. SetIcon sets the big icon, three star sprites,
 * element and rarity, then calls the base class SetDetail. The override of SetDetail here fills
 * the main skill's name, duration and descriptions, and splits the sub skills into a master text
 * and an aid text by skill_type. SetStars relights the three stars from a plain star count.
 */
using UnityEngine;

public class TeamMasterTrump : TeamTrumpIcon
{
    public SkillIcon TrumpSkill;
    public UIText SkillTime;
    public UIText SkillName;
    public UIText SkillDes1;
    public GameObject SkillGo2;
    public UIText SkillDes2;

    public UIText AidSkillDes;
    public UIText MasterSkillDes;

    public override void OnCellClick()
    {
        base.OnCellClick();
    }

    protected override void SetIcon(TrumpModel model)
    {
        Icon.spriteInfo = model.Config.GetIconBig();
        Icon.SetNativeSize();
        // Expects the stars array from the base class to hold at least three entries.
        for (int i = 0; i < 3; i++)
        {
            stars[i].spriteInfo = model.GetBigStarIcon(i);
        }
        Element.spriteInfo = model.Config.GetElementIcon();
        Rarity.spriteInfo = model.Config.GetRarityIcon();
        Rarity.SetNativeSize();
        // The base qualifier calls the base class version directly, not the SetDetail override
        // below.
        base.SetDetail(model);
    }
    protected override void SetDetail(TrumpModel model)
    {
        var skillConfig = ConfigModel<SkillConfig>.Get(model.Config.skill_id, true);
        SkillName.text = skillConfig.skill_name;
        SkillDes1.text = skillConfig.description;
        SkillTime.text = string.Format("{0}s", skillConfig.power);
        // The second description row is hidden whenever description2 is null or empty.
        if (string.IsNullOrEmpty(skillConfig.description2))
        {
            SkillGo2.SetActiveEx(false);
        }
        else
        {
            SkillGo2.SetActiveEx(true);
            SkillDes2.text = skillConfig.description2;
        }
        TrumpSkill.SetConfig(skillConfig, null, false);
        SubSkillConfig aidConfig = null;
        SubSkillConfig masterConfig = null;
        // Sub skills with skill_type 3 fill the master text and type 4 the aid text. Ids with no
        // config are skipped, and a later match replaces an earlier one.
        foreach (var item in model.Config.SubSkillId)
        {
            var temp = ConfigModel<SubSkillConfig>.Get(item, true);
            if (temp == null)continue;
            if (temp.skill_type == 3)
            {
                masterConfig = temp;
            }else if(temp.skill_type == 4)
            {
                aidConfig = temp;
            }
        }
        AidSkillDes.text = aidConfig != null ? aidConfig.description : string.Empty;
        // With no master sub skill, a text from TextConfig.Tr is shown instead, while a missing
        // aid sub skill leaves its text empty.
        MasterSkillDes.text = masterConfig != null ? masterConfig.description : TextConfig.Tr(10500009);
    }

    protected override void SetStars(int star)
    {
        for (int i = 0; i < 3; i++)
        {
            // Slot i is lit when i is below star, so a star of 2 lights slots 0 and 1.
            stars[i].spriteInfo = GameImageTool.GetBigStarIcon(i < star);
        }
    }
}

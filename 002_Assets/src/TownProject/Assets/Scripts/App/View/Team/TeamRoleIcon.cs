/*
 * Table cell for a team slot. A null role shows the choose-hero tip. A role fills name, element,
 * rarity, level, stats, mood, break markers and a spine idle animation.
 */
using UnityEngine;
using UnityEngine.UI;


public class TeamRoleIcon : TableViewCell
{
    public UIText Name;
    public UIImage Element;
    public UIImage Rarity;
    public UIImage Mood;
    public UIText Level;
    public UIText HP;
    public UIText Atk;
    public UIText Spd;
    public GameObject[] BreakGos;
    public GameObject InfoGo;
    public GameObject Tips;//"请选择英雄"
    public RectTransform SpineNode;
    public RoleModel Model;

    public void SetTeamRole(RoleModel model, TeamShowState teamShowState)
    {
        Model = model;
        if (model == null)
        {
            SetDefault();
        }
        else
        {
            SetInfo(model);
        }
    }

    private void SetDefault()
    {
        InfoGo.SetActiveEx(false);
        Tips.SetActiveEx(true);
    }

    private void SetInfo(RoleModel model)
    {
        Tips.SetActiveEx(false);
        InfoGo.SetActiveEx(true);
        Element.spriteInfo = model.Config.GetElementIcon();
        Rarity.spriteInfo = model.Config.GetRarityIcon();
        Name.text = model.Config.role_name;
        Level.text = model.level + "/" + model.max_level;
        // Integer math maps mood onto a mood icon index. A mood of 50 gives 150 / 100 = 1, and 100
        // gives 3.
        Mood.spriteInfo = GameImageTool.GetMoodIcon(model.mood * 3 / 100);
        HP.text = "" + model.hp;
        Atk.text = "" + model.attack;
        Spd.text = "" + model.speed;
        for (int i = 0, max = BreakGos.Length; i < max; i++)
        {
            // Break marker i shows only while i is below model.broke.
            BreakGos[i].SetActiveEx(i < model.broke);
        }
        // The spine comes from the resource config of the role's default skin and is drawn at half
        // scale.
        var resConfig = ConfigModel<ResourcesConfig>.Get(model.Config.GetDefaultSkin().resource_id, true);
        SpineNode.localScale = Vector3.one * 0.5f;
        SpineManager.SetSpineGraphic(SpineNode, resConfig.spine, "idle", string.Empty, true, null);
    }




}

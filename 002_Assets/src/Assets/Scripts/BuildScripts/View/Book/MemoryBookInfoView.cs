/*
 * Shows one memory entry of the book, choosing between two areas by IsGet. An obtained memory goes
 * through ShowMemoryDetails, which shows its description, up to two sub-skill texts and a grid of
 * roles that can wear it. Otherwise only its origin text shows. The class also feeds that grid,
 * reading the roles list that ShowMemoryDetails rebuilds. OnShowFull and GoStory act on the memory
 * last set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MemoryBookInfoView : SubBookIntroduceInfoView<MemoryConfig>, ITableViewDataSource
{
    public GameObject MemoryDetailsArea;
    public GameObject MemorySourceDetailsArea;
    public GameObject SkillGo1;
    public GameObject SkillGo2;
    public GameObject RoleGo;
    public GameObject EquipAllTipGo;

    public UIText SkillDes1;
    public UIText SkillDes2;
    public UIText MemoryName;
    public UIText MemoryDes;
    public UIText MemorySourceDes;

    public UIImage Role;

    public TableViewController Grid;
    public ScrollRect ScrollRect;

    public GameObject storyBtn;
    protected MemoryModel mMemoryModel;
    protected MemoryConfig mMemoryConfig;

    protected Vector2 CellSize = new Vector2(170f, 170f);
    protected List<RoleConfig> roles = new List<RoleConfig>();
    /// <summary>
    /// Restored each time details are shown, so a new memory starts at (0, 300) rather than at the
    /// previous scroll offset.
    /// </summary>
    Vector2 mStartVec2 = new Vector2(0f, 300f);
    public override void SetBookConfig(MemoryConfig config)
    {
        base.SetBookConfig(config);
        if (config == null) return;
        mMemoryConfig = config;

        MemoryDetailsArea.SetActiveEx(config.IsGet);
        MemorySourceDetailsArea.SetActiveEx(!config.IsGet);

        // An unobtained memory shows a text from TextConfig in place of its name.
        MemoryName.text = config.IsGet ? config.name : TextConfig.Tr(11900033);

        if (config.IsGet)
        {
            ShowMemoryDetails();
        }
        else
        {
            MemorySourceDes.text = config.origin;
        }
    }

    /// <summary>
    /// Needs mMemoryConfig set, which SetBookConfig does first. Each sub-skill slot shows only when
    /// SubSkillIds has an entry at its position: with one id, slot 1 shows and slot 2 hides.
    /// </summary>
    protected void ShowMemoryDetails()
    {
        mMemoryModel = UserModel<MemoryModel, MemoryConfig>.Get(mMemoryConfig.main_id.ToString());
        MemoryDes.text = mMemoryConfig.description;

        if (mMemoryConfig.SubSkillIds.Count > 0)
        {
            SkillGo1.SetActiveEx(true);
            SubSkillConfig skillConfig1 = ConfigModel<SubSkillConfig>.Get(mMemoryConfig.SubSkillIds[0]);
            SkillDes1.text = skillConfig1.description;
        }
        else
        {
            SkillGo1.SetActiveEx(false);
        }

        if (mMemoryConfig.SubSkillIds.Count > 1)
        {
            SkillGo2.SetActiveEx(true);
            SubSkillConfig skillConfig2 = ConfigModel<SubSkillConfig>.Get(mMemoryConfig.SubSkillIds[1]);
            SkillDes2.text = skillConfig2.description;
        }
        else
        {
            SkillGo2.SetActiveEx(false);
        }

        // Rebuilt from WearRoleIds on every call; ids with no RoleConfig are dropped, so the grid
        // count can be lower than the id count.
        roles.Clear();
        foreach (var item in mMemoryConfig.WearRoleIds)
        {
            var roleModel = ConfigModel<RoleConfig>.Get(item);
            if (roleModel != null)
            {
                roles.Add(roleModel);
            }
        }

        // With no roles, the tip replaces the grid and Reload is skipped.
        EquipAllTipGo.SetActiveEx(roles.Count <= 0);
        Grid.gameObject.SetActiveEx(roles.Count > 0);
        if (roles.Count > 0)
        {
            Grid.Reload();
        }
        ScrollRect.content.anchoredPosition = mStartVec2;
        storyBtn.SetActiveEx(!string.IsNullOrEmpty(mMemoryConfig.call_memory));
    }


    #region UITableView
    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return roles.Count;
    }

    /// <summary>
    /// Cells in this grid must be MemoryRoleIcon; cell.Index points into roles.
    /// </summary>
    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as MemoryRoleIcon).SetRole(roles[cell.Index]);
    }

    /// <summary>
    /// Opens the role info view only when a RoleModel is found for the role's id; otherwise the tap
    /// does nothing. A long touch behaves the same way.
    /// </summary>
    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        var roleModel = UserModel<RoleModel, RoleConfig>.Get(roles[cell.Index].role_id.ToString());
        if (roleModel != null)
        {
            Navigation.OpenViewAsync<RoleInfoView>(true, vc =>
            {
                (vc as RoleInfoView).SetModelID(roleModel, null);
            });
        }
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        var roleModel = UserModel<RoleModel, RoleConfig>.Get(roles[cell.Index].role_id.ToString());
        if (roleModel != null)
        {
            Navigation.OpenViewAsync<RoleInfoView>(true, vc =>
            {
                (vc as RoleInfoView).SetModelID(roleModel, null);
            });
        }
    }
    #endregion

    /// <summary>
    /// Uses the model looked up by ShowMemoryDetails; when none was found, nothing opens.
    /// </summary>
    public void OnShowFull()
    {
        if (mMemoryModel != null)
        {
            Navigation.OpenViewAsync<MemoryFullView>(false, vc =>
            {
                (vc as MemoryFullView).SetModel(mMemoryModel);
            });
        }
    }

    public void GoStory()
    {
        // The config is stored and the switch state set before SwitchToAVG starts the call_memory
        // story.
        if (mBookConfig == null) return;
        BookModel.NeedMoveMemoryConfig = mBookConfig;
        NavigateController.SwitchState = SceneSwitchState.BookToAvg;
        YLAVGView.SwitchToAVG(mBookConfig.call_memory);
    }

}

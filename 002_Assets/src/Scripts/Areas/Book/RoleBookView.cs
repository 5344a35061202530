/*
 * Role book page built on SubGridBookBriefInfoView: a grid of role entries plus three side tables
 * for the selected role's shapes, skills and loved foods. Awake sets the jump info, selection and
 * configs, then calls GetNetBookInfo. Gallery puts BookModel.RoleBookConfigs into the grid.
 * SetSelectedBookInfo loads the player's RoleModel only when the selected entry is owned. A null
 * mRoleModel is what empties the side tables and resets the info panel. Clicking a shape swaps the
 * portrait only if the role's star is high enough.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色图鉴：格子列出有图鉴编号的角色；选中已获得的角色，右边是她的立绘与简介、两种形态、技能和喜欢的食物
/// </summary>
public class RoleBookView : SubGridBookBriefInfoView<RoleConfig>
{
    public TableViewController ShapeList;
    public TableViewController SkillList;
    public TableViewController FoodList;

    protected RoleModel mRoleModel;
    protected int mShape;

    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }

    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }

    protected override void Awake()
    {
        base.Awake();
        GridCellVector2 = new Vector2(125, 135);
        // All four tables share this data source. Grid requests are passed on to the base class.
        ShapeList.DataSource = SkillList.DataSource = FoodList.DataSource = this;
        SetJumpInfo();
        SelectedIndex = 0;
        SetBookConfigs();
        BookModel.SelectedBookType = BookType.Role;
        BookModel.SelectedBookTabType = BookTabType.Role;
        GetNetBookInfo();
    }

    public override void RefreshUI()
    {
        SetSelectedBookInfo();
    }

    public override void Gallery()
    {
        PageBookConfigs = BookModel.RoleBookConfigs;
        GridView.Reload();
    }

    protected override void SetBookConfigs()
    {
        base.SetBookConfigs();
        BookModel.SetRoleBookInfos();
    }

    /// <summary>
    /// 只有已获得的角色才有详情
    /// </summary>
    protected override void SetSelectedBookInfo()
    {
        base.SetSelectedBookInfo();
        // The RoleModel is looked up with role_id as a string key. An unowned or missing selection
        // leaves it null.
        mRoleModel = SelectedBookConfig != null && SelectedBookConfig.IsGet ? UserModel<RoleModel, RoleConfig>.Get(SelectedBookConfig.role_id.ToString()) : null;
        // Each new selection starts on shape 0.
        mShape = 0;
        if (mRoleModel == null)
        {
            BookInfoView.SetDefault();
        }
        else
        {
            ((RoleBookInfoView)BookInfoView).SetBookConfig(SelectedBookConfig, mRoleModel, mShape);
        }
        ShapeList.Reload();
        SkillList.Reload();
        FoodList.Reload();
    }

    public override int OnCellCountGet(TableViewController table)
    {
        if (table == GridView) return base.OnCellCountGet(table);
        // The side tables report zero cells while no owned role is selected, so their update
        // branches below only run with mRoleModel set.
        if (mRoleModel == null) return 0;
        // The shape table always has exactly two cells.
        if (table == ShapeList) return 2;
        if (table == SkillList) return mRoleModel.skills.Count;
        return SelectedBookConfig.LoveFoods.Count;
    }

    public override Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        if (table == GridView) return base.OnCellSizeGet(table, index);
        if (table == SkillList) return new Vector2(500, 100);
        return new Vector2(120, 120);
    }

    public override void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        if (table == ShapeList)
        {
            ((RoleDetailsBookItem)cell).SetBookConfig(SelectedBookConfig, mRoleModel, cell.Index);
            ((RoleDetailsBookItem)cell).SetSelected(cell.Index == mShape);
            return;
        }
        if (table == SkillList)
        {
            ((RoleBookSkillItem)cell).SetConfig(mRoleModel.skills[cell.Index], mRoleModel);
            return;
        }
        if (table == FoodList)
        {
            ((RoleBookFoodIcon)cell).SetConfig(mRoleModel, SelectedBookConfig.LoveFoods[cell.Index]);
            return;
        }
        // Set before calling the base so that the cell and the selection check below use this page
        // entry.
        CurrBookConfig = PageBookConfigs[cell.Index];
        ((RoleBookItem)cell).SetBookConfig(CurrBookConfig);
        base.OnCellUpdate(table, cell);
        // The selected role is matched by role_id, not by cell index.
        if (SelectedBookItem != null && CurrBookConfig.role_id == SelectedBookConfig.role_id)
        {
            ((RoleBookItem)cell).SetSelected(true);
        }
    }

    /// <summary>
    /// 点形态：角色的星级够了才换成那个形态的立绘
    /// </summary>
    public override void OnCellClick(TableViewController table, TableViewCell cell)
    {
        if (table == ShapeList)
        {
            // The shape index is compared with star. With star 0 only shape 0 opens; with star 1
            // or more, shape 1 opens too.
            if (mRoleModel.star < cell.Index) return;
            mShape = cell.Index;
            ((RoleBookInfoView)BookInfoView).SetBookConfig(SelectedBookConfig, mRoleModel, mShape);
            ShapeList.Reload();
            return;
        }
        // Clicks on skill and food cells are ignored.
        if (table != GridView) return;
        base.OnCellClick(table, cell);
    }
}

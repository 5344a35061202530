/*
 * Draws one role cell in a grid. SetModel copies a RoleModel into the level text, the icon, the
 * element icon, the breakthrough pips, the removed overlay and a tag showing what the role is
 * currently used for. Every SetModelIn... entry point funnels into SetModel. All of them except
 * SetModelInChooseRole reuse the cell's current removed state instead of taking a new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoleIcon : TableViewCell
{
    /// <summary>
    /// Fixed cell size, the same 170 by 170 that RoleListView.OnCellSizeGet returns.
    /// </summary>
    public static Vector2 CellSize = new Vector2(170, 170);

    public UIImage Icon;
    public UIImage Element;
    public GameObject Removed;
    public GameObject Root;
    public UIText Level;
    public UIImage FormTag;
    public SpriteInfo[] FormTagSprites;

    private RoleModel _model;

    private RoleConfig _config;

    public Transform BrokePar;

    public void SetModel(RoleModel model, RoleSortType sortType, bool removed)
    {
        _model = model;
        Level.text = model.GetText(sortType);
        Icon.spriteInfo = model.GetIcon();
        // SetNativeSize must come after the sprite is assigned so the image takes the new sprite's
        // size rather than the old one.
        Icon.SetNativeSize();
        SetBroke(model.broke);
        if (Element != null)
        {
            Element.spriteInfo = model.Config.GetElementIcon();
        }

        // Removed and Root toggle in opposite directions. When Removed is not assigned, the
        // removed flag is ignored and Root keeps its current state.
        if (Removed != null)
        {
            Removed.SetActiveEx(removed);
            Root.SetActiveEx(!removed);
        }

        SetTagSprite(model.config_id);
    }

    //突破等级
    public void SetBroke(int v)
    {
        // Lights the first v of six child pips under BrokePar, so BrokePar needs at least six
        // children. For v = 3, children 0 to 2 are on and 3 to 5 are off; any v of 6 or more
        // lights all six. Zero or a negative value hides the whole row.
        if (v <= 0)
        {
            BrokePar.gameObject.SetActiveEx(false);
            return;
        }

        BrokePar.gameObject.SetActiveEx(true);
        for (int i = 0; i < 6; i++)
        {
            if (i < v)
            {
                BrokePar.GetChild(i).gameObject.SetActiveEx(true);
            }
            else
            {
                BrokePar.GetChild(i).gameObject.SetActiveEx(false);
            }
        }
    }
    public void SetModelInLookUp(RoleModel model, RoleSortType sortType)
    {
        // Passes the Removed object's current state back in, so the cell keeps whatever removed
        // state it had. Without Removed, the true passed here has no effect because SetModel skips
        // that branch.
        SetModel(model, sortType, Removed != null ? Removed.activeSelf : true);
    }

    public void SetModelInRoleList(RoleModel model, RoleSortType sortType)
    {
        SetModel(model, sortType, Removed != null ? Removed.activeSelf : true);
    }

    public void SetModelInQuest(RoleModel model, RoleSortType sortType)
    {
        SetModel(model, sortType, Removed != null ? Removed.activeSelf : true);
    }

    public void SetModelInChooseRole(RoleModel model, RoleSortType sortType, bool isremove)
    {
        SetModel(model, sortType, isremove);
    }

    private void SetTagSprite(int role_id)
    {
        var roleUseState = RoleStateHelper.GetState(role_id);
        // The tag shows for any state other than None. The cases below pick sprites 0, 1 and 2, so
        // FormTagSprites needs three entries.
        FormTag.enabled = roleUseState != RoleUseFor.None;
        switch (roleUseState)
        {
            case RoleUseFor.Team:
                FormTag.spriteInfo = FormTagSprites[0];
                break;
            case RoleUseFor.AutoQuest:
                FormTag.spriteInfo = FormTagSprites[1];
                break;
            case RoleUseFor.Town:
                FormTag.spriteInfo = FormTagSprites[2];
                break;
            case RoleUseFor.None:
                break;
            default:
                break;
        }
    }
}

/*
 * Shows one role's icon, rarity, element and name in a team slot, found by card id or given as a
 * model. A null model hides all four parts and clears the icon sprite.
 */
using UnityEngine;

public class QuestTeamRoleItem : MonoBehaviour
{
    public UIImage Frame;
    public UIImage Icon;
    public UIImage Rare;
    public UIImage Element;
    public UIText Name;

    public int Index;

    public void SetInfoWithId(string cardID)
    {
        // The looked-up model goes straight to SetInfoWithModel, so a null result is drawn as an
        // empty slot.
        RoleModel roleModel = UserModel<RoleModel, RoleConfig>.Get(cardID);
        Utils.Log("cardid：" + cardID);
        SetInfoWithModel(roleModel);
    }

    public void SetInfoWithModel(RoleModel model)
    {
        if (model != null)
        {
            Icon.SetActiveEx(true);
            Rare.SetActiveEx(true);
            Element.SetActiveEx(true);
            Name.SetActiveEx(true);

            Icon.spriteInfo = model.GetIcon();
            Rare.spriteInfo = model.Config.GetRarityIcon();
            Element.spriteInfo = model.Config.GetElementIcon();
            Name.text = model.Config.role_name;
        }
        else
        {
            // Clearing the sprite leaves no old icon behind if the slot is shown again.
            Icon.spriteInfo = null;
            Icon.SetActiveEx(false);
            Rare.SetActiveEx(false);
            Element.SetActiveEx(false);
            Name.SetActiveEx(false);
        }
    }

    public void OnClickItem()
    {
        // Index is only used for logging here.
        Utils.Log("点击了" + Index + "个点");
    }
}

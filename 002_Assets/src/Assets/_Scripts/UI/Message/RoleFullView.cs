/*
 * Full-screen view of a character's art, queued as a dialog with no aid view. It draws one of the
 * player's roles with a chosen skin and that role's star, or another player's helper from
 * helper_id and star. It closes on a background tap.
 */
using UnityEngine;

/// <summary>
/// 角色立绘全屏查看
/// </summary>
public class RoleFullView : ViewController
{
    public UIImage RoleImage;

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    public void SetModel(RoleModel model)
    {
        SetSkin(model, model.skin);
    }

    public void SetSkin(RoleModel model, SkinConfig skin)
    {
        RoleImage.SetCharactorImage(skin.skin_id, model.star);
    }

    /// <summary>
    /// 其他玩家的助战角色
    /// </summary>
    public void SetHelper(UserStruct helper)
    {
        RoleImage.SetCharactorImage(helper.helper_id, helper.star);
    }

    public void OnClickBG()
    {
        OnCloseClick();
    }
}

/*
 * Fills a role's book intro panel with its gallery synopsis and shows the role's Live2D model on
 * the navigation background, taken either from the player's own role data or from a supplied model
 * with an overridden star.
 */
using UnityEngine.UI;
using UnityEngine;

public class RoleBookInfoView : SubBookIntroduceInfoView<RoleConfig>
{
    public AVG.Live2DRole MainRole;
    protected RoleModel mRoleModel;
    #region UIView
    public override void SetBookConfig(RoleConfig config)
    {
        base.SetBookConfig(config);
        if (config != null)
        {
            //文案
            if (VELDEBEXIntroduceText != null) VELDEBEXIntroduceText.text = ConfigModel<RoleCharaGalleryConfig>.Get(config.role_id).synopsis;
            // The background only changes when the player has this role; otherwise it is left as
            // it was.
            var roleModel = UserModel<RoleModel, RoleConfig>.Get(config.role_id);
            if (roleModel != null) Navigation.Bg.SetLive2d(roleModel.skin, roleModel.star, 390f);
        }
    }

    public void SetBookConfig(RoleConfig config, RoleModel model,int star)
    {
        base.SetBookConfig(config);
        mRoleModel = model.DeepCopy();
        if (config != null)
        {
            //文案
            if (VELDEBEXIntroduceText != null) VELDEBEXIntroduceText.text = ConfigModel<RoleCharaGalleryConfig>.Get(config.role_id).synopsis;           
            if (mRoleModel != null)
            {
                // The star argument replaces the stored star value before display, so the chosen
                // star level decides the Live2D shown.
                mRoleModel.star = star;
                Navigation.Bg.SetLive2d(mRoleModel.skin, mRoleModel.star, 390f);
            }
                
        }
    }
    #endregion
}

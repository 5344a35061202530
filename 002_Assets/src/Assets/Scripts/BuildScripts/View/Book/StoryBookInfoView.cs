/*
 * Shows a story book entry by putting a role's Live2D on the shared background at 390.
 * SetBookConfig uses a random role from BookHelper and SetModel uses a given role; each acts only
 * when MainRole is assigned.
 */
using UnityEngine.UI;

public class StoryBookInfoView : SubBookIntroduceInfoView<StoryTownConfig>
{
    public AVG.Live2DRole MainRole;
    #region UIView
    public override void SetBookConfig(StoryTownConfig config)
    {
        base.SetBookConfig(config);
        if (MainRole != null)
        {
            RoleModel roleModel = BookHelper.SetRandomLive2DRole();
            Navigation.Bg.SetLive2d(roleModel, 390f);
        }
    }

    public void SetModel(RoleModel model)
    {
        if (MainRole != null && model != null)
        {
            Navigation.Bg.SetLive2d(model, 390f);
        }
    }
    #endregion

}

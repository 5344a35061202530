/*
 * Shows a building book entry: after the base clears texts, a non-null config sets name and
 * description and builds its model under Icon.
 */
using UnityEngine.UI;
using UnityEngine;

public class BuildingBookInfoView : SubBookIntroduceInfoView<BuildingConfig>
{

    #region UIView
    public override void SetBookConfig(BuildingConfig config)
    {
        base.SetBookConfig(config);
        if (config != null)
        {
            SetNameText(config.build_name);
            VELDEBEXIntroduceText.text = config.build_des;
            BookHelper.Create(config, Icon.transform);
        }
    }
    #endregion

}

/*
 * Shows an item book entry: after the base clears texts, a non-null config sets name, description
 * and icon sprite.
 */
using UnityEngine.UI;

public class PropBookInfoView : SubBookIntroduceInfoView<ItemConfig>
{
    #region UIView
    public override void SetBookConfig(ItemConfig config)
    {
        base.SetBookConfig(config);
        if (config != null)
        {
            SetNameText(config.item_name);
            VELDEBEXIntroduceText.text = config.description;
            Icon.spriteInfo = config.GetIcon();
        }
    }
    #endregion

}

/*
 * Shows a monster book entry: name, element icon, description, and a Spine skeleton that
 * BookHelper updates, scales and places from resource_id.
 */
using UnityEngine.UI;
using UnityEngine;
using Spine.Unity;

public class MonsterBookInfoView : SubBookIntroduceInfoView<EnemyInfoConfig>
{
    public UIImage Element;
    public SkeletonGraphic SkeletonGraphic;
    #region UIView
    public override void SetBookConfig(EnemyInfoConfig config)
    {
        base.SetBookConfig(config);
        if (config != null)
        {
            SetNameText(config.enemy_name);
            Element.spriteInfo = config.GetElementIcon();
            VELDEBEXIntroduceText.text = config.description;
            SkeletonGraphic.UpdateSkeleton(config);
        }
    }
    #endregion
}

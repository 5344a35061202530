/*
 * Role cell that, on top of the base handling, shows the gallery number in the form NO.012, the
 * role name and the character icon.
 */
using UnityEngine;

public class RoleStoryBookItem : SubGridBookItem<RoleConfig> {
    public override void SetBookConfig(RoleConfig config) {
        base.SetBookConfig(config);
        if (config != null) {
            RoleID.text = string.Format("NO.{0:000}", config.gallery_id);
            RoleName.text = config.role_name;
            BookHelper.SetCharaIcon(Icon, config);
        }
    }
}

/*
 * Table cell that shows an item's icon and name from the given ItemConfig.
 */
using UnityEngine;

public class RoleBookFoodIcon : TableViewCell
{
    public UIImage Icon;

    public UIText VELDEBEXNameText;




    public void SetConfig(RoleModel role, ItemConfig config)
    {
        Icon.spriteInfo = config.GetIcon();
        VELDEBEXNameText.text = config.item_name;
    }
}

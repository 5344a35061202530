/*
 * Icon cell that shows an item's sprite, its name and how many the player holds, as read from
 * ItemModel. SetConfig shows the count against one needed, so 3 gives "3/1". SetConfigForCookPage
 * shows the bare count. In both cases a count of zero or less is shown as a red 0.
 */
using UnityEngine;

public class CookItemIcon : TableViewCell
{
    public static Vector2 CellSize = new Vector2(120f, 120f);

    public UIImage Icon;
    public UIText Count;
    public UIText Name;

    public GameObject CountTip;
    private string RedFormat = "<color=#FF0000>0</color>";

    public void SetConfig(ItemConfig config)
    {
        Icon.spriteInfo = config.GetIcon();
        Name.text = config.item_name;

        long current = ItemModel.GetCount(config.item_id);
        if (current > 0)
        {
            Count.text = current + "/1";
        }
        else
        {
            Count.text = RedFormat + "/1";
        }
    }

    public void SetConfigForCookPage(ItemConfig config)
    {
        Icon.spriteInfo = config.GetIcon();
        Name.text = config.item_name;

        long current = ItemModel.GetCount(config.item_id);
        if (current > 0)
        {
            Count.text = current.ToString();
        }
        else
        {
            Count.text = RedFormat;
        }

    }
}

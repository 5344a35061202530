/*
 * A table cell showing one building product: its icon, frame and amount. When the building is
 * below the level that unlocks the product, it also shows a level tip. A click opens an info view,
 * through a separate helper when the current town is a friend's.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class ProductIcon : TableViewCell
{
    public UIImage FrameBG;
    public UIImage Frame;
    public UIImage Icon;
	public GameObject LevelGo;
	public UIText TipText;
    public UIText numText;
    public static Vector2 CellSize = new Vector2(120f, 120f);
    public ItemConfig Item;
    public void SetProduct(BuildProduct unit)
    {
        Item = unit.item;
        Icon.spriteInfo = unit.item.GetIcon();
        Icon.SetNativeSize();
        FrameBG.spriteInfo = unit.item.GetFrameBG();

        numText.text = "x" + unit.num;
        numText.gameObject.SetActiveEx(unit.buildType == 2);
        // The tip shows build_lv only when it is above the unit's buildLevel; otherwise -1 hides
        // it. For example, build_lv 5 with buildLevel 3 shows 5.
        var unlock = unit.build.build_lv > unit.buildLevel ? unit.build.build_lv : -1;
        ShowLevel(unlock);
    }

    public void ShowLevel(int level)
    {
        if (level < 0)
        {
            LevelGo.SetActiveEx(false);
        }
        else
        {
            LevelGo.SetActiveEx(true);
            TipText.text = TextConfig.Tr(10000005) + " " + level;
            // The amount text is hidden whenever the tip shows, overriding the buildType check in
            // SetProduct.
            numText.gameObject.SetActiveEx(false);
        }
    }
    
    
    public override void OnCellClick() {
        if (TownModel.User.IsFriendTown) {
            CommonInfoViewHelper.OpenPropInfoView(Item);
        }
        else
            Item.OpenInfoView();
    }
}

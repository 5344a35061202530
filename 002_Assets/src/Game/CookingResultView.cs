/*
 * Shows a dialog with the result of cooking. SetCookingResult loads an asset bundle and binds
 * three material slots and one result slot to sprites found by path inside it. It then shows an
 * icon for each material that has a slot, hides the unused slots, and shows the icon of the cooked
 * item.
 */
using UnityEngine;
using System.Collections.Generic;

public class CookingResultView : ViewController
{
	public AssetBundleLoader cookingResult;
	public UISpriteRenderer[] MatIcons;
	public UISpriteRenderer newIcon;

	public override ViewQueue MyViewQueue {
		get {
			return ViewQueue.DialogView;
		}
	}
	public override AidViewType MyAidType {
		get {
			return AidViewType.None;
		}
	}

	public void SetCookingResult(List<int> mats,ItemModel model)
	{
		cookingResult.Load();
        var rendere = cookingResult.Find<SpriteRenderer>("GameObject/New Sprite (4)");
        // The slot order follows the sprite paths, not their numbers: sprite (2) is slot 0, (3) is
        // slot 1 and (4) is slot 2, so mats[0] appears in the "(2)" sprite.
        MatIcons[2] = rendere.GetOrAddComponent<UISpriteRenderer>();

        rendere = cookingResult.Find<SpriteRenderer>("GameObject/New Sprite (2)");
        MatIcons[0] = rendere.GetOrAddComponent<UISpriteRenderer>();

        rendere = cookingResult.Find<SpriteRenderer>("GameObject/New Sprite (3)");
        MatIcons[1] = rendere.GetOrAddComponent<UISpriteRenderer>();

        rendere = cookingResult.Find<SpriteRenderer>("GameObject (1)/burstrcore (2)/New Sprite");
        newIcon = rendere.GetOrAddComponent<UISpriteRenderer>();

		var count = mats.Count ;
		
		// Slots beyond the material count are disabled and their objects hidden. For example, with
		// two materials slot 2 is turned off, and a fourth material would get no slot.
		for (int i = 0, iMax = MatIcons.Length; i < iMax; i++){
			if (i < count){
                MatIcons[i].spriteInfo = ConfigModel<ItemConfig>.Get(mats[i], true).GetIcon();
			}
			else{
                MatIcons[i].enabled = false;
				MatIcons[i].gameObject.SetActiveEx(false);
			}
		}

		newIcon.spriteInfo = model.Config.GetIcon ();
	

	}
}

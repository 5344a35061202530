/*
 * A table cell that shows one cookbook item's icon and name, with a highlight object switched on
 * or off for selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class CookBookIcon:TableViewCell
{
	public static Vector2 CellSize = new Vector2 (160, 190);
	public UIImage BookIcon;
	public UIText BookName;
	public GameObject SelectedGo;

	public void SetBook(ItemModel model)
	{
		BookIcon.spriteInfo = model.Config.GetIcon ();
		BookName.text = model.Config.item_name;
	}
	public void SetSelected(bool isSelected)
	{
		// It only calls SetActiveEx when the state actually changes.
		if (isSelected != SelectedGo.activeSelf) {
			SelectedGo.SetActiveEx (isSelected);
		}
	}
}

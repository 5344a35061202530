/*
 * Table cell showing one skin's name and the icon from GetSkinIcon(0), with a row height of 360.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinListIcon : TableViewCell {
	public static Vector2 CellSize = new Vector2(0, 360);

	public UIImage BigIcon;
	public Image Icon;
	public VELDEBEXText Name;


	public void SetConfig(SkinConfig skin)
	{
		BigIcon.spriteInfo = skin.GetSkinIcon(0);
		Name.text = skin.name;
	}
}

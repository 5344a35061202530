using UnityEngine;
using UnityEngine.UI;

public class SkinListIcon : TableViewCell {
	public static Vector2 CellSize = new Vector2(0, 360);

	public Image BigIcon;
	public Image Icon;
	public VELDEBEXText Name;


	public void SetConfig(SkinConfig skin)
	{
		BigIcon.sprite = skin.GetSkinIcon(0);
		Name.text = skin.name;
	}
}

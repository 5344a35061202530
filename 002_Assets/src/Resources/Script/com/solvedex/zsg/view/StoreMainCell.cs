/*
 * Main store cell that shows the remaining days until store_end_time and the model's icon at
 * native size; CellSize gives a fixed 480 by 150 layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreMainCell : TableViewCell
{
    public UIImage bgIcon;
    public UIText timeText;
    public static readonly Vector2 CellSize = new Vector2(480, 150);
    public void SetModel(OperateActivityMainModel model)
    {
        this.timeText.text = GameTimeTool.GetRestDay(model.store_end_time);
        this.bgIcon.spriteInfo = model.GetIcon();
        this.bgIcon.SetNativeSize();
    }
}

/*
 * One row of the daily activity table: SetModel keeps the model for the Model getter and fills the
 * icon, name and description from it, with CellSize as the shared row size.
 */
using UnityEngine;

// 每日活动列表的条目
public class DailyActivityCell : TableViewCell
{
    public static Vector2 CellSize = new Vector2(864, 200);

    public UIImage Icon;
    public UIText NameText;
    public UIText DescText;

    private DailyActivityModel m_Model;

    public DailyActivityModel Model
    {
        get { return m_Model; }
    }

    public void SetModel(DailyActivityModel model)
    {
        m_Model = model;
        Icon.spriteInfo = model.GetIcon();
        NameText.text = model.GetActivityName();
        DescText.text = model.GetActivityDescription();
    }
}

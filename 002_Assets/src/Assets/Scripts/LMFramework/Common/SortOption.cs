/*
 * A sort-choice cell of fixed size 205×61 whose label is looked up from SortstringConfig by the
 * role sort type's integer value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SortOption : TableViewCell
{
    public UIText sortName;
    public static Vector2 CellSize = new Vector2(205, 61f);

    public void SetModel(RoleSortType type)
    {
        sortName.text = SortstringConfig.GetString(SortType.Role, (int)type);
    }
}

/*
 * Holds a cell's top position and size; NeedRemove reports whether the cell lies outside the
 * vertical band from bottomY to topY.
 */
using UnityEngine;

public class TableCellInfo
{
	public Vector2 Pos;
	public Vector2 RectSize;

	public TableCellInfo()
    {

    }

	public bool NeedRemove(float topY, float bottomY)
	{
		if(bottomY > Pos.y)
		{
			return true;
		}

		if ((Pos.y - RectSize.y) > topY)
		{
			return true;
		}

		return false;
	}

}

/*
 * Holds a building's size and facing and compares two buildings for draw order by their local
 * positions. Before returns a signed value that TileView.InsertionSort uses as its comparison.
 */
using UnityEngine;



//挂载在建筑上的组件，用于记录建筑大小和朝向（过场景）
public class SortSize : MonoBehaviour
{
    //尺寸
    [HideInInspector]
    public int X;
    [HideInInspector]
    public int Y;

    //朝向
    public int LeftTop = 1;//左上角朝向
    public int RightTop = 1;//右上角朝向

    public int Before(SortSize ss)
    {
        int x1 = (int)transform.localPosition.x;
        int y1 = (int)transform.localPosition.y;
        int x2 = (int)ss.transform.localPosition.x;
        int y2 = (int)ss.transform.localPosition.y;  
        // If this building is left of or level with the other, each y gets its RightTop facing
        // times BoxHeight; otherwise LeftTop is used. Equal sums fall back to x2 - x1, so x1 2 and
        // x2 5 returns 3.
        if (x1 <= x2)
        {
            int a1 = RightTop * TilePosition.BoxHeight;
            int a2 = ss.RightTop * TilePosition.BoxHeight;
            if ((a1 + y1) == (a2 + y2))
            {
                return x2 - x1;
            }

            return (a1 + y1) - (a2 + y2);
        }

        {
            int a1 = LeftTop * TilePosition.BoxHeight;
            int a2 = ss.LeftTop * TilePosition.BoxHeight;
            if ((a1 + y1) == (a2 + y2))
            {
                return x2 - x1;
            }

            return (a1 + y1) - (a2 + y2);
        }
    }
}

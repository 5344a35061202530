/*
 * Plain data holders: SkinInfo pairs a skin ID with a star count, and GachaProbInfo pairs an image
 * name with a row count.
 */
using UnityEngine;

public class SkinInfo
{
    public int SkinID;
    public int Star;
    public SkinInfo() { }
    public SkinInfo(int skinid, int star)
    {
        SkinID = skinid;
        Star = star;
    }
}

public class GachaProbInfo
{
    public string ImgName;
    public int DataRow;
    public GachaProbInfo() { }
    public GachaProbInfo(string name, int row)
    {
        // 画像ファイル名
        ImgName = name;
        // 画像の縦の行数
        DataRow = row;
    }
}

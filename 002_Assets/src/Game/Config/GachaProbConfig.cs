/*
 * Prepares one gacha probability row for display once loading ends. OnCheckLoadEnded parses
 * pic_combine into GachaProbInfo pairs, then runs SetData on four localized text fields. SetData
 * splits each text on commas, pages the pieces PageSize at a time into a dictionary and stores the
 * page count in the matching row field. mTotalCount, mPageIndex and mDatas are scratch state
 * shared by those calls and overwritten on each one. The static helpers load sprites, with
 * fallback images for element and item icons.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class GachaProbConfig : ConfigModel<GachaProbConfig>
{
    public int gacha_prob_id;
    public int gacha_group_id;
    public string pic_combine;  //图片组合
    public string up_prob;      //UP卡概率
    public List<int> PerformsProb;  //扭蛋演出概率(我的魔法士)
    public List<int> PerformsTotalProb; //演出概率和时间(我的魔法士)
    public List<int> TenthProb;     //扭蛋10连演出概率
    public List<int> TenthTotalProb;//10连演出概率和时间
    public string gacha_sun_content;        //太阳属性文本
    public string gacha_moon_content;       //月亮属性文本
    public string gacha_star_content;       //星星属性文本

    public int GachaUpProbContentRow;
    public int GachaSunContentRow;
    public int GachaMoonContentRow;
    public int GachaStarContentRow;

    public List<GachaProbInfo> GachaProbInfos = new List<GachaProbInfo>();
    public Dictionary<int, List<string>> GachaUpProbContents = new Dictionary<int, List<string>>();
    public Dictionary<int, List<string>> GachaSunContents = new Dictionary<int, List<string>>();
    public Dictionary<int, List<string>> GachaMoonContents = new Dictionary<int, List<string>>();
    public Dictionary<int, List<string>> GachaStarContents = new Dictionary<int, List<string>>();

    /// <summary>
    /// Pieces per page in SetData; because it is static, a change applies to every row parsed
    /// afterwards.
    /// </summary>
    public static int PageSize = 3;

    protected int mTotalCount = 0;
    protected int mPageIndex = 0;
    protected List<string> mDatas = new List<string>();

    public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();

        GachaProbInfos.Clear();
        if (!string.IsNullOrEmpty(pic_combine))
        {
            // pic_combine holds colon-separated name,number entries. An entry with fewer than two
            // comma parts is skipped and extra parts are ignored, so x,1:y,2:z yields two infos.
            string[] gachaProbInfos = pic_combine.Split(':');
            if (gachaProbInfos == null || gachaProbInfos.Length == 0) return;

            for (int i = 0, max = gachaProbInfos.Length; i < max; i++)
            {
                string gachaProbInfo = gachaProbInfos[i];
                string[] gachaProbInfoArray = gachaProbInfo.Split(',');
                if (gachaProbInfoArray == null || gachaProbInfoArray.Length <= 1) continue;

                GachaProbInfos.Add(new GachaProbInfo(gachaProbInfoArray[0], gachaProbInfoArray[1].ToInt()));
            }
        }
        SetData(up_prob, ref GachaUpProbContentRow, GachaUpProbContents);
        SetData(gacha_sun_content, ref GachaSunContentRow, GachaSunContents);
        SetData(gacha_moon_content, ref GachaMoonContentRow, GachaMoonContents);
        SetData(gacha_star_content, ref GachaStarContentRow, GachaStarContents);
    }

    protected void SetData(string content, ref int GachaContentsRow, Dictionary<int, List<string>> GachaContents)
    {
        // Clears the target first, so a second call rebuilds the pages instead of appending to
        // them.
        GachaContents.Clear();
        // content is a language key; the localized text, not the key, is what gets split.
        content = LocalizationMgr.I.GetLanguage(content);
        // With empty localized text the dictionary stays empty, but the row count keeps whatever
        // value it held before.
        if (!string.IsNullOrEmpty(content))
        {
            string[] contents = content.Split(',');
            if (contents == null || contents.Length == 0) return;

            mTotalCount = contents.Length;
            // The page count is ceil(pieces / PageSize): 7 pieces with PageSize 3 give 3 rows.
            GachaContentsRow = Mathf.CeilToInt((float)mTotalCount / (float)PageSize);
            if (GachaContentsRow < 1) return;

            for (int i = 0, max = contents.Length; i < max; i++)
            {
                // Piece i goes to page i / PageSize, and the page's list is created on its first
                // piece; with 7 pieces the pages hold pieces 0–2, 3–5 and 6.
                mPageIndex = i / PageSize;
                if (!GachaContents.TryGetValue(mPageIndex, out mDatas))
                {
                    mDatas = new List<string>();
                    GachaContents.Add(mPageIndex, mDatas);
                }
                mDatas.Add(contents[i]);
            }
        }
    }

    public static SpriteInfo GetElementIcon(string imgName)
    {
        // A missing element sprite falls back to element_0.
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageElementPath + imgName);
        if (icon == null)
        {
            icon = Loader.GetSpriteInfo(PathInfo.ImageElementPath + "element_0");
        }
        return icon;
    }

    public static SpriteInfo GetItemIcon(string imgName)
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageItemPath + imgName);
        if (icon == null)
        {
            icon = Loader.GetSpriteInfo(PathInfo.ImageItemPath + "item_0");
        }
        return icon;
    }

    public static SpriteInfo GetGachaProbIcon(string imgName)
    {
        return Loader.GetSpriteInfo(PathInfo.ImageLotteryPath + imgName);
    }
}

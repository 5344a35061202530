/*
 * Builds a titled reward group as a vertical stack of grid columns, cloning the template column as
 * needed and keeping the clones for reuse. SetData sets the title, then CreateItem sizes the pool
 * and UpdateItem fills and positions it. GetHeight gives the group's extent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 卡包奖励组
/// </summary>
public class LotteryRewardGroupItem : MonoBehaviour
{
    public UIText VELDEBEXTitleText;
    public List<LotteryRewardGridItem> LotteryRewardGridItems;
    public LotteryRewardGridItem mLotteryRewardGridItem;

    int itemCount;
    float itemHeight;
    /// <summary>
    /// Negative spacing makes rows overlap by 2 units.
    /// </summary>
    int spacing = -2;

    // Use this for initialization
    void Awake()
    {
        LotteryRewardGridItems.Clear();
        LotteryRewardGridItems.Add(mLotteryRewardGridItem);

        itemHeight = mLotteryRewardGridItem.Rect().sizeDelta.y;
    }

    void Start()
    {
    }

    public void SetData(string title, Dictionary<int, List<string>> contents)
    {
        if (VELDEBEXTitleText)
        {
            VELDEBEXTitleText.SetText(title);
        }

        // Null or empty contents keep itemCount and the previous rows.
        if (contents == null || contents.Count < 1) return;

        itemCount = contents.Count;
        CreateItem();
        UpdateItem(contents);
    }

    void CreateItem()
    {
        for (int i = LotteryRewardGridItems.Count; i < itemCount; i++)
        {
            var LotteryRewardGridItem = Instantiate(mLotteryRewardGridItem, mLotteryRewardGridItem.transform.parent, false);
            LotteryRewardGridItems.Add(LotteryRewardGridItem);
        }

        for (int i = 0; i < LotteryRewardGridItems.Count; i++)
        {
            LotteryRewardGridItems[i].SetScaleEx(i < itemCount);
        }
    }

    void UpdateItem(Dictionary<int, List<string>> contents)
    {
        var position = mLotteryRewardGridItem.Rect().anchoredPosition;
        for (int i = 0, max = contents.Count; i < max; i++)
        {
            // Keys must run from 0 to Count - 1, because contents is read by position.
            LotteryRewardGridItems[i].SetData(contents[i]);
            if (i > 0)
            {
                // Each later row steps down by itemHeight - 2, so 40-unit rows step by 38.
                position.y -= (itemHeight + spacing);
                LotteryRewardGridItems[i].Rect().anchoredPosition = position;
            }
        }
    }

    public float GetHeight()
    {
        // With the template at y -50, 40-unit rows and 3 rows, the height is 50 + 120 - 4 = 166.
        return Mathf.Abs(mLotteryRewardGridItem.Rect().anchoredPosition.y) + itemHeight * itemCount + spacing * (itemCount - 1);
    }
}

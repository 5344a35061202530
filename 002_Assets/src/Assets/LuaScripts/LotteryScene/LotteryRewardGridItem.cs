/*
 * Fills one column of reward cells from a list of strings, showing one cell per string and scaling
 * the rest away. Null or empty input, or an empty cell list, leaves everything unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 卡包奖励一列
/// </summary>
public class LotteryRewardGridItem : MonoBehaviour
{
    public List<LotteryRewardItem> LotteryRewardItems;

    public void SetData(List<string> datas)
    {
        if (datas == null || datas.Count < 1) return;

        if (LotteryRewardItems == null || LotteryRewardItems.Count < 1) return;

        int count = datas.Count;
        // Strings beyond the cell count are dropped.
        for (int i = 0, max = LotteryRewardItems.Count; i < max; i++)
        {
            if (i < count)
            {
                LotteryRewardItems[i].SetData(datas[i]);
                LotteryRewardItems[i].SetScaleEx(true);
            }
            else
            {
                LotteryRewardItems[i].SetScaleEx(false);
            }
        }
    }
}

/*
 * Lays out one probability table in the gacha probability dialog, and picks its data by the cell's
 * Index. Index 0 shows PerformsProb and PerformsTotalProb, and any other index shows TenthProb and
 * TenthTotalProb. SetConfig derives a row band from the table image's native height and its
 * DataRow count, then places pooled text clones on those rows; Awake must have reset the pools
 * first. GetHeight reports the block's extent so the parent view can stack the next block below
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 卡包概率一行
/// </summary>
public class LotteryProbabilityItem : TableViewCell
{
    public VELDEBEXImage VELDEBEXImage;
    public RectTransform VELDEBEXImageRect;
    public UIText VELDEBEXTitleText1;
    public UIText VELDEBEXTitleText2;
    public UIText VELDEBEXTitleText3;
    public List<UIText> ProbabilityTextList;
    public List<UIText> StatisticsTextList;
    public UIText ProbabilityText;
    public UIText StatisticsText;

    protected string ProbFormat = "{0}%";
    protected GachaProbConfig mProbConfig;
    protected Vector2 AnchoredPosition;
    float rowHeight;

    /// <summary>
    /// Leaves only the template text in each pool, so clones that SetConfig makes later are
    /// appended after it and reused on later calls.
    /// </summary>
    void Awake()
    {
        ProbabilityTextList.Clear();
        StatisticsTextList.Clear();
        ProbabilityTextList.Add(ProbabilityText);
        StatisticsTextList.Add(StatisticsText);
    }

    // Use this for initialization
    void Start()
    {
        VELDEBEXTitleText1.SetText(TextConfig.Tr(10400002));
        VELDEBEXTitleText2.SetText(Index == 0 ? TextConfig.Tr(10400003) : TextConfig.Tr(10400004));
        VELDEBEXTitleText3.SetText(TextConfig.Tr(10400005));
    }

    public void SetConfig(GachaProbConfig config)
    {
        mProbConfig = config;

        if (mProbConfig == null) return;

        if (mProbConfig.GachaProbInfos != null && mProbConfig.GachaProbInfos.Count > 0)
        {
            // The cell's Index picks its own entry, so GachaProbInfos must hold at least Index + 1
            // items.
            var GachaProbInfo = mProbConfig.GachaProbInfos[Index];
            if (GachaProbInfo != null)
            {
                VELDEBEXImage.spriteInfo = GachaProbConfig.GetGachaProbIcon(GachaProbInfo.ImgName);
                VELDEBEXImage.SetNativeSize();
                // One band per data row: a 200-unit image with DataRow 4 gives rowHeight 50. When
                // there is no info entry, rowHeight keeps its previous value.
                rowHeight = VELDEBEXImage.rectTransform.sizeDelta.y / GachaProbInfo.DataRow;
            }
        }

        //概率
        var PerformsProb = Index == 0 ? mProbConfig.PerformsProb : mProbConfig.TenthProb;

        // Clones only the shortfall. Surplus texts left from an earlier, longer config are hidden
        // in the loop below.
        for (int i = ProbabilityTextList.Count, max = PerformsProb.Count; i < max; i++)
        {
            var Probability = Instantiate(ProbabilityText, ProbabilityText.transform.parent, false);
            ProbabilityTextList.Add(Probability);
        }

        var startX = ProbabilityText.rectTransform.anchoredPosition.x;
        var startY = -rowHeight * 0.5f;

        for (int i = 0; i < ProbabilityTextList.Count; i++)
        {
            if (i < PerformsProb.Count)
            {
                ProbabilityTextList[i].SetActiveEx(true);

                // Entries go in pairs per row. Even entries sit on the row line with a bottom
                // pivot, and odd entries hang below it with a top pivot. With rowHeight 50,
                // entries 0 and 1 use y -25 and entries 2 and 3 use y -75.
                if (i % 2 == 0)
                {
                    ProbabilityTextList[i].rectTransform.pivot = new Vector2(0.5f, 0);

                    if (i > 0)
                    {
                        startY -= rowHeight;
                    }

                }
                else
                {
                    ProbabilityTextList[i].rectTransform.pivot = new Vector2(0.5f, 1);
                }

                ProbabilityTextList[i].rectTransform.anchoredPosition = new Vector2(startX, startY);

                var pp = PerformsProb[i];
                // Scaled by 0.01 before formatting, so 250 shows as "2.5%".
                var per = pp * 0.01;
                ProbabilityTextList[i].SetText(string.Format(ProbFormat, per));
            }
            else
            {
                ProbabilityTextList[i].SetActiveEx(false);
            }
        }

        var PerformsTotalProb = Index == 0 ? mProbConfig.PerformsTotalProb : mProbConfig.TenthTotalProb;
        for (int i = StatisticsTextList.Count, max = PerformsTotalProb.Count; i < max; i++)
        {
            var Statistics = Instantiate(StatisticsText, StatisticsText.transform.parent, false);
            StatisticsTextList.Add(Statistics);
        }

        startX = StatisticsText.rectTransform.anchoredPosition.x;
        startY = -rowHeight * 0.5f;

        for (int i = 0; i < StatisticsTextList.Count; i++)
        {
            if (i < PerformsTotalProb.Count)
            {
                StatisticsTextList[i].SetActiveEx(true);

                // One total per row, centred in its band: with rowHeight 50, y is -25, -75, -125.
                StatisticsTextList[i].rectTransform.anchoredPosition = new Vector2(startX, startY - rowHeight * i);

                var pp = PerformsTotalProb[i];
                var per = pp * 0.01;
                StatisticsTextList[i].SetText(string.Format(ProbFormat, per));
            }
            else
            {
                StatisticsTextList[i].SetActiveEx(false);
            }
        }
    }

    public float GetHeight()
    {
        // Image offset plus image height: y -30 and height 200 give 230.
        return Mathf.Abs(VELDEBEXImageRect.anchoredPosition.y) + VELDEBEXImageRect.sizeDelta.y;
    }
}

/*
 * Builds the scrollable probability dialog by stacking sections from top to bottom with one
 * running cursor, AnchoredPosition. The order is the probability tables, an optional rate-up
 * group, the reward header, then up to three reward groups. Each placed section moves the cursor
 * down by its GetHeight or its rect height, and the final cursor depth becomes the scroll content
 * height. Hidden sections are scaled away rather than deactivated and take no space.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Opens in the dialog queue with no aid view. RefreshUI does nothing, so all content is set
/// through SetConfig.
/// </summary>
public class LotteryProbabilityView : ViewController
{
    public UIText TitleText1;
    public UIText TitleText2;
    public UIText TitleText3;
    public UIText DesText;

    public ScrollRect ProbabilityScrollRect;
    public List<LotteryProbabilityItem> LotteryProbabilityItems;

    [Space()]
    public LotteryRewardGroupItem LotteryUpProbGroupItem;

    [Space()]
    public List<LotteryRewardGroupItem> LotteryRewardGroupItems;

    public RectTransform UpProbRect;
    public RectTransform RewardRect;
    protected GachaProbConfig mProbConfig;
    protected Vector2 AnchoredPosition;
    protected Vector2 ScrollRectSizeDelta = Vector2.zero;

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }

    public override AidViewType MyAidType { get { return AidViewType.None; } }

    public override void RefreshUI()
    {

    }

    public void SetConfig(GachaProbConfig config)
    {
        // AnchoredPosition starts at zero and is not reset here, so placement continues from
        // wherever an earlier call left the cursor.
        mProbConfig = config;
        TitleText1.text = TextConfig.Tr(10400001);
        TitleText2.text = TextConfig.Tr(10400016);
        TitleText3.text = TextConfig.Tr(10400007);
        DesText.text = TextConfig.Tr(10400006);

        if (LotteryProbabilityItems != null && LotteryProbabilityItems.Count > 0)
        {
            LotteryProbabilityItems.ForEach(item =>
            {
                // SetConfig runs before GetHeight, so each item's height reflects the new config.
                item.SetConfig(mProbConfig);
                item.Rect().anchoredPosition = AnchoredPosition;
                AnchoredPosition.y -= item.GetHeight();
            });
        }

        if (LotteryUpProbGroupItem)
        {
            // A row count of zero hides both the header and the group and skips their space.
            var GachaUpProbShow = mProbConfig.GachaUpProbContentRow > 0;

            UpProbRect.SetScaleEx(GachaUpProbShow);
            LotteryUpProbGroupItem.SetScaleEx(GachaUpProbShow);
            if (GachaUpProbShow)
            {
                UpProbRect.anchoredPosition = AnchoredPosition;
                AnchoredPosition.y -= UpProbRect.sizeDelta.y;

                LotteryUpProbGroupItem.Rect().anchoredPosition = AnchoredPosition;
                LotteryUpProbGroupItem.SetData(null, mProbConfig.GachaUpProbContents);
                AnchoredPosition.y -= LotteryUpProbGroupItem.GetHeight();
            }
        }
        else
        {
            UpProbRect.SetScaleEx(false);
        }


        //奖品
        RewardRect.anchoredPosition = AnchoredPosition;
        AnchoredPosition.y -= RewardRect.sizeDelta.y;

        // Slots 0, 1 and 2 receive the sun, moon and star contents in that order, so the list
        // needs three entries. Each slot is shown only when its row count is positive.
        if (LotteryRewardGroupItems != null && LotteryRewardGroupItems.Count > 0)
        {
            LotteryRewardGroupItems[0].SetScaleEx(mProbConfig.GachaSunContentRow > 0);
            if (mProbConfig.GachaSunContentRow > 0)
            {
                LotteryRewardGroupItems[0].Rect().anchoredPosition = AnchoredPosition;
                LotteryRewardGroupItems[0].SetData(TextConfig.Tr(10400008), mProbConfig.GachaSunContents);
                AnchoredPosition.y -= LotteryRewardGroupItems[0].GetHeight();
            }

            LotteryRewardGroupItems[1].SetScaleEx(mProbConfig.GachaMoonContentRow > 0);
            if (mProbConfig.GachaMoonContentRow > 0)
            {
                LotteryRewardGroupItems[1].Rect().anchoredPosition = AnchoredPosition;
                LotteryRewardGroupItems[1].SetData(TextConfig.Tr(10400009), mProbConfig.GachaMoonContents);
                AnchoredPosition.y -= LotteryRewardGroupItems[1].GetHeight();
            }

            LotteryRewardGroupItems[2].SetScaleEx(mProbConfig.GachaStarContentRow > 0);
            if (mProbConfig.GachaStarContentRow > 0)
            {
                LotteryRewardGroupItems[2].Rect().anchoredPosition = AnchoredPosition;
                LotteryRewardGroupItems[2].SetData(TextConfig.Tr(10400010), mProbConfig.GachaStarContents);
                AnchoredPosition.y -= LotteryRewardGroupItems[2].GetHeight();
            }
        }

        // Leaves a bottom margin of 10 units below the last section.
        AnchoredPosition.y -= 10;

        ScrollRectSizeDelta = ProbabilityScrollRect.content.sizeDelta;
        // Only the height changes: a cursor ending at -840 gives a content height of 840, and the
        // width is kept.
        ScrollRectSizeDelta.y = Mathf.Abs(AnchoredPosition.y);
        ProbabilityScrollRect.content.sizeDelta = ScrollRectSizeDelta;
    }
}

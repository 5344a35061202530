/*
 * Shows one rank bracket's rewards in a table cell: collapsed, it shows at most one row of five
 * icons; expanded, it shows all of them. SetReward stores the model and the expanded flag, fills
 * the rank label and grows the pooled icon list. It then binds each icon to its reward and shows
 * or hides it. MoreRewardClick flips the flag and animates the arrow button. It then asks the
 * owning RankRewardView to record the flag and resize, and re-toggles the icons without rebinding
 * them. GetCellSize gives the height the table uses for either state.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RankRewardCell : TableViewCell {

    public DBSelectText rankText;
    public VELDEBEXButton moreRewardBtn;
    public ResourceIcon childTemplate;
    public GameObject rewardNode;

    /// <summary>
    /// Icons per row: when collapsed, icons at this index and beyond are hidden, and the button
    /// appears only when the reward count is above this number.
    /// </summary>
    private static int maxCountBySingleRow = 5;
    private float rotateDuration = 0.2f;
    private bool showAllReward;
    private RankRewardModel m_rankReward;
    /// <summary>
    /// Pool of instantiated icons that only grows, so a cell rebound to a shorter reward list hides
    /// its extra icons instead of destroying them.
    /// </summary>
    private List<ResourceIcon> childrenList = new List<ResourceIcon>();

    public void SetReward(RankRewardModel rankReward, bool showAll) {
        m_rankReward = rankReward;
        showAllReward = showAll;
        if (m_rankReward == null || m_rankReward.reward.Count == 0) {
            rewardNode.SetActiveEx(false);
            return;
        }
        rewardNode.SetActiveEx(true);
        moreRewardBtn.SetActiveEx(m_rankReward.reward.Count > maxCountBySingleRow);
        // Expanded shows the arrow at 0 degrees and collapsed rotates it -90 degrees about Z, the
        // same angles MoreRewardClick tweens to.
        moreRewardBtn.transform.localEulerAngles = showAll ? Vector3.zero : (Vector3.forward * -90);
        // A zero rankRange marks a single rank and uses label format 0; otherwise format 1 shows
        // the lower and upper bounds of the range.
        if (m_rankReward.rankRange == Vector2Int.zero) {
            rankText.SetValues(0, m_rankReward.rank);
        }
        else {
            rankText.SetValues(1, m_rankReward.rankRange.x, m_rankReward.rankRange.y);
        }
        CreateChildren();
        UpdateChildren(true);
    }

    private void CreateChildren() {
        // Starts at the current pool size, so only the missing icons are created.
        for (var i = childrenList.Count; i < m_rankReward.reward.Count; i++) {
            var item = Object.Instantiate(childTemplate, rewardNode.transform);
            item.OnCreate();
            item.transform.SetAsLastSibling();
            childrenList.Add(item);
        }
    }

    private void UpdateChildren(bool updateData) {
        for (int i = 0; i < childrenList.Count; i++) {
            if (i < m_rankReward.reward.Count) {
                if (updateData) {
                    childrenList[i].Index = i;
                    childrenList[i].SetCrUnit(m_rankReward.reward[i]);
                }
                // Example: with 8 rewards collapsed, icons 0 to 4 show and icons 5 to 7 are
                // hidden.
                if (showAllReward || i < maxCountBySingleRow) {
                    childrenList[i].SetActiveEx(true);
                }
                else {
                    childrenList[i].SetActiveEx(false);
                }
            }
            else {
                childrenList[i].SetActiveEx(false);
            }
        }
    }

    public void MoreRewardClick() {
        showAllReward = !showAllReward;
        // The button stays disabled until the rotation tween completes, so a second click cannot
        // start a toggle mid-animation.
        moreRewardBtn.interactable = false;
        var toAngle = showAllReward ? Vector3.zero : (Vector3.forward * -90);
        moreRewardBtn.transform.DOLocalRotate(toAngle, rotateDuration).onComplete = () => {
            moreRewardBtn.interactable = true;
        };
        (tableViewController.View as RankRewardView).ChangeCellState(Index, showAllReward);
        // Passes false because the rewards have not changed; only visibility follows the new flag.
        UpdateChildren(false);
    }

    public static Vector2 GetCellSize(int childCount, bool showAll) {
        if (!showAll) {
            return new Vector2(640, 200);
        }
        if (childCount > maxCountBySingleRow) {
            const int childHeight = 120;
            const int childMargin = 6;
            // Example: 12 rewards expanded gives 3 rows, so 3*120 + 2*6 = 372, plus 80 padding,
            // for a height of 452; collapsed cells, or cells with five or fewer rewards, stay at
            // 200.
            var row = Mathf.CeilToInt((float)childCount / maxCountBySingleRow);
            var childrenTotalHeight = row * childHeight + (row - 1) * childMargin;
            const int cellPadding = 40;
            return new Vector2(640, childrenTotalHeight + cellPadding * 2);
        }
        else {
            return new Vector2(640, 200);
        }
    }

    private void OnClickResourceIcon(ResourceIcon icon) {
        var reward = m_rankReward.reward[icon.Index];
        CommonInfoViewHelper.OpenAssetInfoView(reward);
    }
}

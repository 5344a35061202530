/*
 * Lays out one page's login rewards as a grid of rows. SetPage copies the page's reward list,
 * makes sure enough row containers (cloned from the horizontalGroup template) and icons (cloned
 * from ItemPrefab) exist, parents each icon into its row, and then binds each icon to its reward.
 * Rows and icons are pooled between calls: the lists only grow, and any past the current count are
 * deactivated instead of destroyed. The call order in SetPage matters, because MoveIcons and
 * SetIconReward index into lists that CreateGroups and CreateItems must have filled first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoginRewardPageCell : PageViewCell
{
    /// <summary>
    /// Icons per row. For example, 10 rewards give ceil(10/4) = 3 rows, and icons 8 and 9 land in
    /// row 2 at slots 0 and 1.
    /// </summary>
    const int ColumnCount = 4;
    public GameObject ItemPrefab;
    public HorizontalLayoutGroup horizontalGroup;

    private LoginRewardPage _page = null;
    /// <summary>
    /// Cleared and refilled on every SetPage; its count drives every layout step.
    /// </summary>
    private List<LoginRewardModel> _models = new List<LoginRewardModel>();

    private List<LoginRewardIconNew> rewardIcons = new List<LoginRewardIconNew>();                        // 标准奖励格子列表
    private List<HorizontalLayoutGroup> groups = new List<HorizontalLayoutGroup>();                       // 横排容器列表

    /// <summary>
    /// 获取Grid对应的Icon列表
    /// </summary>
    public List<LoginRewardIconNew> RewardIcons
    {
        get { return rewardIcons; }
    }

    /// <summary>
    /// The page and its Rewards list must be non-null, since ResetData dereferences both.
    /// </summary>
    public void SetPage(LoginRewardPage page)
    {
        _page = page;
        ResetData();
        CreateGroups(_models.Count);
        CreateItems(_models.Count);
        MoveIcons(_models.Count);
        SetIconReward();
    }

    void ResetData()
    {
        List<LoginRewardModel> models = _page.Rewards;
        _models.Clear();
        _models.AddRange(models);
    }

    /// <summary>
    /// 创建足够的横排容器
    /// </summary>
    /// <param name="itemCount"></param>
    void CreateGroups(int itemCount)
    {
        // Float division followed by a ceiling gives a partial last row. Zero rewards give zero
        // rows, so every pooled row is deactivated.
        int groupCount = Mathf.CeilToInt((float)itemCount / ColumnCount);
        // Starting at groups.Count clones only the rows that are missing.
        for (int i = groups.Count; i < groupCount; i++)
        {
            var instance = GameObject.Instantiate(horizontalGroup, horizontalGroup.transform.parent, false);
            instance.gameObject.SetActiveEx(true);
            instance.transform.SetAsLastSibling();
            groups.Add(instance);
        }

        for (int i = 0; i < groups.Count; i++)
        {
            groups[i].gameObject.SetActiveEx(i < groupCount);
            if (i < groupCount)
            {
                // Common pages get centered rows with no padding; other page types copy the
                // template's padding and alignment.
                if (_page.pageType == LoginPageType.Common)
                {
                    groups[i].padding = new RectOffset(0, 0, 0, 0);
                    groups[i].childAlignment = TextAnchor.MiddleCenter;
                }
                else
                {
                    groups[i].padding = horizontalGroup.padding;
                    groups[i].childAlignment = horizontalGroup.childAlignment;
                }
            }
        }
    }

    /// <summary>
    /// 把Icon挪到相应的group上
    /// </summary>
    void MoveIcons(int itemCount)
    {
        for (int i = 0; i < itemCount; i++)
        {
            int groupIndex = i / ColumnCount;
            int itemIndex = i % ColumnCount;
            rewardIcons[i].transform.SetParent(groups[groupIndex].transform);
            // The slot within the row sets the left-to-right order of the icons.
            rewardIcons[i].transform.SetSiblingIndex(itemIndex);
        }
    }

    // 创建足够的物品
    void CreateItems(int itemCount)
    {
        if (itemCount > rewardIcons.Count)
        {
            CreateNewItems(itemCount, rewardIcons);
        }
        // Runs even when nothing new was created, so icons hidden by an earlier, larger page are
        // shown again when needed.
        HideOldItems(itemCount, rewardIcons);
    }

    /// <summary>
    /// 创建新Icon
    /// </summary>
    void CreateNewItems(int itemCount, List<LoginRewardIconNew> list)
    {
        int index = list.Count;
        for (int i = index; i < itemCount; i++)
        {
            // Created under the template row; MoveIcons reparents it afterwards.
            GameObject go = GameObject.Instantiate(ItemPrefab, horizontalGroup.transform, false);
            go.SetActiveEx(true);
            LoginRewardIconNew item = go.GetComponent<LoginRewardIconNew>();
            item.OnCreate();
            item.rectTransform.localScale = Vector3.one;
            list.Add(item);
        }
    }

    /// <summary>
    /// 隐藏旧Icon
    /// </summary>
    void HideOldItems(int itemCount, List<LoginRewardIconNew> list)
    {
        int length = list.Count;
        for (int i = 0; i < length; i++)
        {
            list[i].gameObject.SetActiveEx(i < itemCount);
        }
    }

    /// <summary>
    /// 为Icon设置奖励
    /// </summary>
    void SetIconReward()
    {
        int count = _models.Count;
        for (int i = 0; i < count; i++)
        {
            LoginRewardIconNew icon = rewardIcons[i];
            icon.SetLoginReward(_models[i]);
        }
    }
}

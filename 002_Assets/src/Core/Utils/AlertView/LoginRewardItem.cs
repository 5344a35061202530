/*
 * Shows a message above a row of reward icons, built from a CRUnit array or from RewardModels. The
 * scene's Icon is the template: CheckIconList clones it under the same parent until there are
 * enough and hides any surplus. Clicking an icon opens the info view for the entry at that icon's
 * Index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoginRewardItem : TableViewCell
{

    public UIText MsgText;
    public ItemIconNew Icon;
    public RectTransform Rect;

    private List<ItemIconNew> IconList;
    private CRUnit[] mCRUnits;
    private List<RewardModel> mRewardModels = new List<RewardModel>();
    private Vector3 mRectVector3 = Vector3.zero;

    public void SetData(string text,params CRUnit[] unit)
    {
        mCRUnits = unit;
        MsgText.SetText(text);
        CheckIconList(unit.Length);
        for(int i = 0; i < unit.Length; i++)
        {
            IconList[i].SetCrUnit(unit[i]);
            IconList[i].Index = i;
        }
        Icon.transform.parent.gameObject.SetActiveEx(true);
    }

    public void SetData(string text,RewardModel reward)
    {
        // An empty message moves the row to y = 0; otherwise it sits at y = 30.
        mRectVector3.y = string.IsNullOrEmpty(text) ? 0 : 30;
        Rect.localPosition = mRectVector3;
        mRewardModels.Clear();
        mRewardModels.Add(reward);
        Icon.transform.parent.gameObject.SetActiveEx(true);
        MsgText.SetText(text);
        SetRewardInfos();
    }

    public void SetData(string text, List<RewardModel> unit)
    {
        mRectVector3.y = string.IsNullOrEmpty(text) ? 0 : 30;
        Rect.localPosition = mRectVector3;
        mRewardModels.Clear();
        mRewardModels.AddRange(unit);
        Icon.transform.parent.gameObject.SetActiveEx(true);
        MsgText.SetText(text);
        SetRewardInfos();
    }

    /// <summary>
    /// Icon i shows reward i and stores i as its Index for click lookup.
    /// </summary>
    private void SetRewardInfos()
    {
        CheckIconList(mRewardModels.Count);
        for (int i = 0,length = mRewardModels.Count; i < length; i++)
        {
            IconList[i].SetReward(mRewardModels[i]);
            IconList[i].Index = i;
        }
    }

    /// <summary>
    /// Example: the first call with 3 entries clones the template twice; a later call with 2
    /// entries hides the third icon.
    /// </summary>
    private void CheckIconList(int num)
    {
        if (IconList == null)
        {
            IconList = new List<ItemIconNew>();
            IconList.Add(Icon);
        }
        //准备足够的icon数量
        for (int i = IconList.Count; i < num; i++)
        {
            var icon = UnityEngine.Object.Instantiate(Icon, Icon.transform.parent);
            IconList.Add(icon);
        }
        for (int i = num; i < IconList.Count; i++)
        {
            IconList[i].gameObject.SetActive(false);
        }
    }

    private void OnClickItemIconNew(object data)
    {
        int index = (data as ItemIconNew).Index;
        // Once a CRUnit array has been set, clicks look there first, before any RewardModels.
        if (mCRUnits != null && mCRUnits.Length>0)
        {
            CommonInfoViewHelper.OpenAssetInfoView(mCRUnits[index]);
        }else if (mRewardModels != null && mRewardModels.Count>0)
        {
            CommonInfoViewHelper.OpenAssetInfoView(mRewardModels[index]);
        }
    }
}

/*
 * One building's row in the gather list. It shows the building name and level and sizes itself for
 * its reward count. It reuses a growing pool of item icons, instantiating from the prefab only
 * when the rewards outnumber the icons already made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TownGatherResCell : TableViewCell
{
    public UIText BuildingName;
    public RectTransform RectPar;  //大小根据道具图标个数变动
    public RectTransform GetItemPar; //item图标父对象

    List<CRUnit> mRewards;
    List<TownGatherItemIcon> Items = new List<TownGatherItemIcon>();
    public static Vector2 MinSize = new Vector2(650, 77);
    public static Vector2 ColumnAdd = new Vector2(0, 105);

    public void SetTownGather(string buildUUID, List<CRUnit> rewards, GameObject itemPref)
    {
        mRewards = rewards;
        BuildingModel data = UserModel<BuildingModel, BuildingConfig>.Get(buildUUID);
        var itemIconsCount = Items.Count; //旧的数量
        var dataCount = rewards.Count;    //现有的数量
        BuildingName.text = "「" + data.Config.build_name +"」   " +  TextConfig.Tr(10000005) + data.level;
        RectPar.sizeDelta = GetCellsize(dataCount);
        // The first entries reuse existing icons and re-lay them out by index. Extra rewards
        // instantiate new icons under GetItemPar and add them to the pool.
        for (int i = 0; i < dataCount; i++) {
            if(i < itemIconsCount) {
                Items[i].gameObject.SetActiveEx(true);
                Items[i].SetInfo(rewards[i], i);
            }
            else {
                var Obj = Instantiate(itemPref, GetItemPar);
                Obj.SetActiveEx(true);
                var itemIcon = Obj.GetComponent<TownGatherItemIcon>();
                itemIcon.SetInfo(rewards[i], i);
                Items.Add(itemIcon);
            }
        }

        // Icons left over from a longer earlier list are hidden, not destroyed, so a later longer
        // list can reuse them.
        if (itemIconsCount > dataCount) {
            for (int i = dataCount; i < itemIconsCount; i++) {
                Items[i].gameObject.SetActiveEx(false);
            }
        }
    }


    //点击商品详情
    private void OnClickTownGatherItemIcon(object data)
    {
        TownGatherItemIcon item = data as TownGatherItemIcon;
        CommonInfoViewHelper.OpenAssetInfoView(mRewards[item.Index]);
    }

    /// <summary>
    /// Each started group of five rewards adds one ColumnAdd. 1 to 5 rewards give 650 by 182, 6
    /// give 650 by 287, and zero returns MinSize.
    /// </summary>
    public static Vector2 GetCellsize(int count) {
        if (count < 1) {
            return MinSize;
        }
        else {
            return MinSize + ColumnAdd * ((count - 1) / 5 + 1);
        }
    }
}

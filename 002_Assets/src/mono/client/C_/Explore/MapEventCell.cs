/*
 * Table cell for one map event. It fills the name, level, energy cost, clear mark, category tag,
 * multi-boss countdown and lock message from the event config and the event's runtime model.
 * SetMapEvent does all the filling, and OnInfoClick reuses the cell's long-touch handler.
 */
using System;
using UnityEngine;


public class MapEventCell : TableViewCell
{
    public UIText Name;
    public UIText Diffuculty;
    public UIText Energy;
    public UIText LockText;
    public GameObject ClearanceTag;
    public GameObject[] Tags;
    public UIImage Detail;
    public UIImage MultyBossDetail;
    public GameObject CdRoot;
    public CoolDown TimeDown;

    MapEventConfig _config;

    MapEventModel mMapEventModel;


    public void SetMapEvent(MapEventConfig config)
    {
        _config = config;
        // The runtime model is looked up by the event id as a string, and the clear mark and lock
        // text below both read it.
        mMapEventModel = MapEventModel.Get(config.event_id.ToString());
        Name.text = config.event_name;
        Diffuculty.SetText(config.enemy_level);
        // An event with no cost unit shows an energy cost of "0".
        if (config.Cost.Unit == null)
        {
            Energy.text = "0";
        }
        else
        {
            Energy.text = config.Cost.Unit.num.ToString();
        }
        if (ClearanceTag != null)
        {
            // The clear mark applies only when times_refresh_type is 0. Otherwise it is always
            // hidden.
            if (_config.times_refresh_type == 0)
            {
                ClearanceTag.SetActiveEx(mMapEventModel.isExplored);
            }
            else
            {
                ClearanceTag.SetActiveEx(false);
            }
        }

        MapExploreConfig exploreConig = MapExploreConfig.Get(config.explore_id);
        MapConfig mapConfig = MapConfig.Get(config.map_id);

        for (Int32 i = 0; i < Tags.Length; i++)
        {
            // tag_type is 1-based, so 3 lights Tags[2]. A value of 0, or one past the array,
            // leaves every tag off.
            if (config.tag_type - 1 == i)
            {
                Tags[i].SetActiveEx(true);
            }
            else
            {
                Tags[i].SetActiveEx(false);
            }
        }

        // Type 6 events use the multi-boss layout. The countdown shows only while this player's
        // boss for the event exists and is unfinished.
        if (config.event_type == 6)
        {
            Detail.color = Color.clear;
            MultyBossDetail.SetActiveEx(true);

            if (MultyBossUser.MyBossDic.ContainsKey(config.event_id))
            {
                var model = MultyBossUser.MyBossDic[config.event_id];
                if (model.IsFinished)
                {
                    CdRoot.SetActiveEx(false);
                }
                else
                {
                    CdRoot.SetActiveEx(true);
                    // Example: boss_time 3600, createTime 1000 and offset 20 give an EndTime of
                    // 4580.
                    TimeDown.EndTime = MultipleBossConfig.Get(model.eventId).boss_time + model.createTime - GameTimeTool.ServerTimeOffset;
                    TimeDown.FinishedText = TextConfig.Tr(11900012);
                }
            }
            else
            {
                CdRoot.SetActiveEx(false);
            }
        }
        else
        {
            Detail.color = Color.white;
            MultyBossDetail.SetActiveEx(false);
            CdRoot.SetActiveEx(false);
        }
        if (LockText != null)
        {
            if (mMapEventModel.CanShow())
            {
                // The lock panel is LockText's parent, and it is hidden when the event can be
                // shown.
                LockText.transform.parent.gameObject.SetActiveEx(false);

            }
            else
            {
                LockText.transform.parent.gameObject.SetActiveEx(true);
                LockText.text = mMapEventModel.Config.GetCondText();
            }
        }
    }

    public void OnInfoClick()
    {
        OnLongTouch();
    }
}

/*
 * A page cell holding a fixed row of building slots, each with a button, an image and a mask.
 * SetConfig fills one slot. Clicking a slot that has a building starts design drawing with it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TownDesignCell : PageViewCell
{
    public List<VELDEBEXButton> Btns = new List<VELDEBEXButton>();
    public List<UIImage> Builds = new List<UIImage>();
    public List<UIImage> Masks = new List<UIImage>();

    public List<BuildingConfig> _configs = new List<BuildingConfig>();

	void Awake () {
	}
    public void SetModel(int index, string uuid)
    {

    }
    public void SetConfig(int index, BuildingConfig config)
    {
        // On first use, _configs gets one null per Builds entry and each button gets a listener. j
        // copies i so each lambda keeps its own slot. The listener reads _configs at click time,
        // so later SetConfig calls change what that button starts.
        if (_configs.Count == 0) {
            for (int i = 0; i < Builds.Count; i++) {
                _configs.Add(null);
                var j = i;
                Btns[i].onClick.AddListener(() => {
                    OnCellClick(_configs[j]);
                });
            }
        }

        _configs[index] = config;
        if (config == null)
        {
            Builds[index].gameObject.SetActiveEx(false);
            Masks[index].gameObject.SetActiveEx(false);
        }
        else
        {
            // The mask shows only for a building that is not river, teardown, floor, road or wall
            // and of which the player holds none.
            if (config != TilemapInterface.I.TileManager.River
                && config != TilemapInterface.I.TileManager.TearDown
                && config.BuildType != BuildingType.Floor
                && config.BuildType != BuildingType.Road
                && config.BuildType != BuildingType.Wall
                && ItemModel.GetCount(config.item_id) == 0)
                Masks[index].gameObject.SetActiveEx(true);
            else
                Masks[index].gameObject.SetActiveEx(false);

            Builds[index].gameObject.SetActiveEx(true);

            Builds[index].spriteInfo = config.GetIcon();
            // The -1 x scale mirrors the icon horizontally.
            Builds[index].transform.localScale = new Vector3(-1, 1, 1);
            Builds[index].SetNativeSize();

        }
    }
    public void OnCellClick(BuildingConfig config)
    {
        if (config != null)
        {
            TilemapInterface.I.OnDesignDrawStarted(config);
        }
    }
}

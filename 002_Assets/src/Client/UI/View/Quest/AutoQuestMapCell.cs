/*
 * Map tile for auto-quest delegation, showing the map's name, its image and how many of its
 * delegable points are delegated. A point is delegable when it is open, finished and configured
 * with autoquest_type 1. The static helpers reuse that filter to tell whether one map, or any map
 * in a list, has such a point. Clicking opens the quest view for the map.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 探索委托的地图格子：地图名、图片、可委托/委托中的探索点数
/// </summary>
public class AutoQuestMapCell : MonoBehaviour
{
    public UIText MapName;
    public UIImage MapImage;
    public UIText PointCount;

    private MapModel _model;

    /// <summary>
    /// 已探索完、可以委托的探索点
    /// </summary>
    public static List<MapExploreModel> GetExplorePoints(MapModel map)
    {
        return map.Points.FindAll(p => p.isOpen && p.IsFinished() && p.Config.autoquest_type == 1);
    }

    public static bool HaveExplorePoint(MapModel map)
    {
        return GetExplorePoints(map).Count > 0;
    }

    public static bool HaveFinishPoint(List<MapModel> maps)
    {
        return maps.Exists(HaveExplorePoint);
    }

    /// <summary>
    /// model 为 null 时是首页上空着的格子
    /// </summary>
    public void SetInfo(MapModel model)
    {
        _model = model;
        if (model == null)
        {
            MapName.text = string.Empty;
            PointCount.text = string.Empty;
            MapImage.spriteInfo = null;
            return;
        }
        MapName.text = model.Config.map_name;
        MapImage.spriteInfo = model.Config.GetAutoExploreBg();
        List<MapExploreModel> points = GetExplorePoints(model);
        // A point counts as delegated when its config_id is in AutoQuestModel.AutoQuestDict; 2
        // delegated out of 5 delegable shows 2/5.
        int questing = points.FindAll(p => AutoQuestModel.AutoQuestDict.ContainsKey(p.config_id)).Count;
        PointCount.text = questing + "/" + points.Count;
    }

    public void OnClickMap()
    {
        if (_model != null)
        {
            QuestView.OpenView(_model.config_id, 0, true);
        }
    }
}

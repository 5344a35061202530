/*
 * Draws one exploration point on a quest map: position, lock and done tags, name, auto-quest state
 * and boss type icons, all set by SeExplorePoint from a MapExploreModel. A click on an open point
 * is passed to the owning QuestView with the point's config id; a locked point only shows a
 * message.
 */
using UnityEngine;

public class ExplorePoint:MonoBehaviour {
    public GameObject AutoQuestNode;
    public CoolDown AutoQuestTime;
    public GameObject ExploreDoneTag;            //是否完成探索
    public GameObject AutoDoneTag;
    public UIText PointName;
    public GameObject LockTag;
    public UIImage[] BossTypes;

    /// <summary>
    /// Both are set by SeExplorePoint, which must run before clicks or the auto-quest helpers use
    /// them.
    /// </summary>
    private QuestView QuestView;
    private MapExploreModel _model;
   
    private void SetAutoQuest()
    {
        // An entry whose endtime is still ahead shows the countdown; one already past shows the
        // done tag; no entry shows neither.
        if (AutoQuestModel.AutoQuestDict.ContainsKey(_model.config_id))
        {
            int endtime = AutoQuestModel.AutoQuestDict[_model.config_id].endtime;
            //检查是否过期
            int now = GameTimeTool.ServerTime();
            if (now < endtime)
            {
                AutoDoneTag.SetActiveEx(false);
                AutoQuestNode.SetActiveEx(true);
                AutoQuestTime.EndTime = endtime - GameTimeTool.ServerTimeOffset;
            }
            else
            {
                AutoQuestNode.SetActiveEx(false);
                AutoDoneTag.SetActiveEx(true);
            }

            
        }
        else
        {
            AutoQuestNode.SetActiveEx(false);
            AutoDoneTag.SetActiveEx(false);
        }
    }
            
    public void SeExplorePoint(MapExploreModel model, QuestView view)
    {
        _model = model;
        QuestView = view;
        MapExploreConfig config = _model.Config;

        // Model y counts from the top, so it is flipped against Utils.DesignHeight, e.g. y 200
        // with a design height of 1080 gives 880.
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(_model.position.x, Utils.DesignHeight - _model.position.y, 0);
        
        if (!_model.isOpen)
        {
            ExploreDoneTag.SetActiveEx(false);
            LockTag.SetActiveEx(true);
            PointName.text = string.Empty;
        }
        else if (_model.IsFinished())
        {
            LockTag.SetActiveEx(false);
            // On maps of map_type 1 a finished point shows its name but no done tag.
            if(_model.Config.GetMap().map_type == 1)
            {
                ExploreDoneTag.SetActiveEx(false);
            }
            else
            {
                ExploreDoneTag.SetActiveEx(true);
            }
            PointName.text = _model.Config.explore_tag;
        }
        else
        {
            LockTag.SetActiveEx(false);
            ExploreDoneTag.SetActiveEx(false);
            PointName.text = _model.Config.explore_tag;
        }

        SetAutoQuest();

        SetBossTypes();
    }

    private void SetBossTypes()
    {
        // Every icon is hidden first, then each BossType value is used as an index into BossTypes
        // and that icon is shown.
        var bossTypes = _model.Config.BossType;
        foreach (var img in BossTypes)
            img.SetActiveEx(false);

        foreach(var t in bossTypes)
            BossTypes[t].SetActiveEx(true);
    }
    
    public void OnClickItem()
    {
        if (!_model.isOpen)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200015));
            return;
        }

        QuestView.OnClickPoint(_model.config_id);
    }

    public void OnCellLongTouch()
    {
        
    }

    void Start()
    {
       
    }

    /// <summary>
    /// Switches the point from countdown to done without checking the end time again.
    /// </summary>
    public void AutoQuestOver()
    {
        AutoQuestNode.SetActiveEx(false);
        AutoDoneTag.SetActiveEx(true);
    }
}

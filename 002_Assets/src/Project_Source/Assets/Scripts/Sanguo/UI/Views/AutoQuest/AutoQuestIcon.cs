/*
 * Draws one dispatch slot in the table as locked, empty or busy, based on an AutoQuestCellState
 * that the list view supplies. SetAutoQuest sets the static parts, and Update refreshes the
 * countdown and progress bar each frame while the slot holds a quest. Clicks are forwarded to the
 * table through OnCellClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AutoQuestIcon : TableViewCell
{
    public UIText Name;
    public UIText RestTime;

    public UIImage RoleIcon;
    public GameObject InfoGo;
    public RectTransform Slider;
    public GameObject CompletedTag;

    public GameObject LockGo;
    public UIText LockTip;

    public UIText NoTip;
    public GameObject NoInfo;

    private AutoQuestCellState _autoQuestCellState;

    public void SetAutoQuest(AutoQuestCellState cellState)
    {
        _autoQuestCellState = cellState;
        // A locked slot shows only the lock tip with its unlock level. An open slot shows either
        // the empty prompt or the quest info.
        if (cellState.openState)
        {
            LockGo.SetActiveEx(false);
            if (cellState.autoQuest == null)
            {
                InfoGo.SetActiveEx(false);
                NoInfo.SetActiveEx(true);
                NoTip.text = TextConfig.Tr(11600013);
            }
            else
            {
                NoInfo.SetActiveEx(false);
                InfoGo.SetActiveEx(true);
                var exploreModel = UserModel<MapExploreModel, MapExploreConfig>.Get(_autoQuestCellState.autoQuest.explore_id);
                Name.text = exploreModel.Config.explore_tag + " " + exploreModel.Config.explore_name;

                RoleIcon.spriteInfo = UserModel<RoleModel, RoleConfig>.Get(cellState.autoQuest.role_id.ToString()).GetIcon();
                // The completed tag is set right away, so a quest that is already over shows it
                // before the first Update.
                CompletedTag.SetActiveEx(_autoQuestCellState.autoQuest.endtime <= GameTimeTool.ServerTime());
            }
        }
        else
        {
            InfoGo.SetActiveEx(false);
            NoInfo.SetActiveEx(false);
            LockGo.SetActiveEx(true);
            LockTip.text = TextConfig.Tr(11600011, cellState.Level);
        }

    }

    public void OnClickGo()
    {
        OnCellClick();
    }

    private void Update()
    {
        if (_autoQuestCellState == null)
        {
            return;
        }

        // Locked or empty slots have no timer to advance.
        if (!_autoQuestCellState.openState || _autoQuestCellState.autoQuest == null)
        {
            return;
        }

        int serverNow = GameTimeTool.ServerTime();
        int restSecond = _autoQuestCellState.autoQuest.endtime - serverNow;
        // Once the end time passes, the bar is pinned to full and the finished text replaces the
        // countdown.
        if (restSecond <= 0)
        {
            Slider.anchorMax = Vector2.one;
            RestTime.text = TextConfig.Tr(11600025);
            CompletedTag.SetActiveEx(true);
        }
        else
        {
            // Progress is elapsed over total; with timeStep 3600 and 900 seconds left the bar's
            // anchorMax.x is 0.75. A timeStep of 0 divides to infinity and sends the value
            // negative.
            float sliderLength = 1 - restSecond / (float)_autoQuestCellState.timeStep;
            Slider.anchorMax = new Vector2(sliderLength, 1);
            RestTime.text = TextConfig.Tr(11600010) + GameTimeTool.GetCDTimeStr(restSecond);
        }
    }

}

/*
 * Draws one day of the login reward calendar. SetLoginReward stores the model, copies its day
 * index onto the cell, fills the resource icon and the day label, and shows the tip for Done and
 * Getting days but hides it for Next and After. For the Getting day it also raises the red-dot
 * model's MailExpire to at least 1. Unless the data model is in LookOver mode, it then animates
 * the tip in. When the move finishes, MoveOver marks the reward Done and opens the login reward
 * alert, but only if the reward was not already Done. OnCreate must run before SetLoginReward,
 * because it sets up the icon used there.
 */
using UnityEngine;
using DG.Tweening;

public class LoginRewardIconNew : TableViewCell
{
    public static Vector2 CellSize = new Vector2(168, 172);
    public GameObject ResourceIcon;
    public UIText DayText;
    public GameObject RewardTip;

    LoginRewardModel _reward;
    ResourceIcon _resIcon;

    public override void OnCreate()
    {
        base.OnCreate();
        _resIcon = ResourceIcon.GetComponent<ResourceIcon>();
        _resIcon.OnCreate();
    }

    public void SetLoginReward(LoginRewardModel reward)
    {
        _reward = reward;
        // The cell's Index follows the reward's day index, not the table position.
        this.Index = reward.Index;
        _resIcon.SetCrUnit(reward.reward.Unit, true, false);
        DayText.text = reward.Index.ToString();
        // Set Tip State
        switch (reward.state)
        {
            case LoginRewardState.Done:
                SetRewardState(true);
                break;
            case LoginRewardState.Getting:
                SetRewardState(true);
                RedDotDataModel redDotModel = ModelMgr.GetInstance().GetModel<RedDotDataModel>();
                if (redDotModel.MailExpire <= 0)
                {
                    redDotModel.SetMailExpire(1);
                }
                ShowAni();
                break;
            case LoginRewardState.Next:
                SetRewardState(false);
                break;
            case LoginRewardState.After:
                SetRewardState(false);
                break;
        }
    }

    public void SetRewardState(bool isShowing)
    {
        RewardTip.SetActiveEx(isShowing);
    }

    public void ShowAni()
    {
        var dataModel = ModelMgr.GetInstance().GetModel<LoginRewardDataModel>();
        if (dataModel.openState == LoginRewardOpenState.LookOver)
        {
            return;
        }

        RectTransform tip = RewardTip.GetComponent<RectTransform>();
        // The tip starts at triple size at the anchor origin, then shrinks to 1 and moves to (50,
        // 40); both tweens last 0.3 s and run at the same time.
        tip.localScale = Vector3.one * 3.0f;
        tip.anchoredPosition = Vector2.zero;
        var aniScale = tip.DOScale(1.0f, 0.3f);
        var aniMove = tip.DOLocalMove(new Vector3(50f, 40f, 0), 0.3f).OnComplete(MoveOver);
    }

    private void MoveOver()
    {
        // This guard stops a repeated completion from opening the alert a second time.
        if (_reward.state != LoginRewardState.Done)
        {
            _reward.state = LoginRewardState.Done;
            AlertHelper.OpenLoginReward(_reward.reward.Unit, TextConfig.Tr(10101023), TextConfig.Tr(10102014), null);
        }
    }

    void OnClickResourceIcon(object data)
    {
        CommonInfoViewHelper.OpenAssetInfoView(_reward.reward.Unit);
    }
}

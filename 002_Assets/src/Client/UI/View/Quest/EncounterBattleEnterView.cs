/*
 * Shows the player's current encounter battle: a countdown to its deadline, remaining tries, boss
 * art and stats, all read once in Start from PlayerModel.encounter. Entering rechecks the deadline
 * against server time and either shows an expiry alert that closes the view or opens team
 * selection with the encounter. Closing also sends "InitEncounter" to active listeners.
 */
using System.ComponentModel.Design.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class EncounterBattleEnterView : ViewController
{
    public CoolDown CD;
    public DBText LeftCount;
    
    public GameObject CDNode;
    public GameObject LeftCountNode;

    public UIImage BG;
    public UIImage FG;
    public UIImage RareIcon;

    public UIText Title;
    public UIText Info;
    public UIText WaveCount;
    public UIText Level;
    public UIText Cost;

    public override ViewQueue MyViewQueue
    {
        get
        {
            return ViewQueue.DialogView;
        }
    }

    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.None;
        }
    }

    void Start()
    {
        // The deadline is trigger_time plus times_limit, shifted by ServerTimeOffset for the
        // countdown, e.g. trigger 1000, limit 600, offset 20 gives 1580.
        var enBattle = PlayerModel.encounter;

        //初始化倒计时 unity (gp)服务器时间
        CD.EndTime = enBattle.trigger_time + enBattle.Config.times_limit - GameTimeTool.ServerTimeOffset;

        //初始化挑战次数
        if (enBattle.Config.times < 0)
        {
            // A negative times value removes the try counter node entirely.
            Destroy(LeftCountNode);
        }
        else
        {
            // Remaining tries are times minus try_times, e.g. 3 allowed with 1 used shows 2.
            LeftCount.SetValues(enBattle.Config.times - enBattle.try_times);
        }
        
        //初始化boss图片
        BG.spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageBossPath + enBattle.Config.pic_name_bg);
        FG.spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageBossPath + enBattle.Config.pic_name_fg);
        // Only FG is resized to its sprite's native size; BG keeps its layout size.
        FG.SetNativeSize();

        Title.text = enBattle.Config.name;
        Info.text = enBattle.Config.description;
        WaveCount.text = enBattle.Config.enemy_wave.ToString();
        Level.text = enBattle.Config.enemy_level.ToString();
        Cost.text = enBattle.Config.Cost.Unit.num.ToString();
        RareIcon.SetActiveEx(enBattle.Config.is_rare == 1);
    }

    public void OnEnterClick()
    {
        //检查是否超时
        if (PlayerModel.encounter.trigger_time + PlayerModel.encounter.Config.times_limit < GameTimeTool.ServerTime())
        {
            // Deadline passed: the alert's callback closes this view, which also sends
            // InitEncounter.
            AlertHelper.Open(TextConfig.Tr(10102052), () =>
            {
                //超时了
                OnCloseClick();
            });
            return;
        }

        TeamChooseView.OpenWithEncounterBattle(PlayerModel.encounter);
    }


    public override void OnCloseClick()
    {
        base.OnCloseClick();
        // Sent after the base close, and only active listeners receive it.
        Notification.Send(Notification.SendType.OnlyActived, "InitEncounter");
    }
    
}

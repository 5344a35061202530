/*
 * Shows the player's and town's names and levels and a countdown to the next town level, read from
 * PlayerModel and TownModel. Clicks and name edits send requests through TownRequest, and the
 * __Town_ methods copy the model's values back onto the labels. When the countdown ends after
 * next_level_time has passed, OnCdOver raises a flag that the next Update turns into one confirm
 * request.
 */
using UnityEngine;

public class TownTopView : ViewController
{
    public UIText VELDEBEXPlayerName;
    public UIText VELDEBEXPlayerLv;
    public UnityEngine.UI.InputField VELDEBEXName;
    public UIText VELDEBEXLevel;
    public CoolDown VELDEBEXCd;
    public UIImage VELDEBEXHelperImage;
    /// <summary>
    /// Set by OnCdOver and cleared by Update, so the confirm request goes out from Update rather
    /// than from inside the countdown callback.
    /// </summary>
    bool _isAffirmLvTown = false;
    void Start()
	{
        VELDEBEXPlayerName.text = PlayerModel.nickname;
        VELDEBEXPlayerLv.text = TextConfig.Tr(10000005) + ".\n"+PlayerModel.level;
        VELDEBEXName.text = TownModel.User.town_name;
        VELDEBEXLevel.text = TextConfig.Tr(10300012) + TownModel.User.level;
        // The countdown end is the server timestamp shifted by ServerTimeOffset.
        VELDEBEXCd.EndTime = TownModel.User.next_level_time- GameTimeTool.ServerTimeOffset;
        // A zero next_level_time means no upgrade is running, so the countdown shows a fixed text
        // instead, chosen by whether the town is at its maximum level.
        if (TownModel.User.next_level_time==0)
        {
            if (TownModel.User.islevelMax)
            {
                VELDEBEXCd.SetText(TextConfig.Tr(10300004));
            }
            else
            {
                VELDEBEXCd.SetText(TextConfig.Tr(10300001));
            }
        }
    }

    public void OnLevelupClick()
    {
        if (!TownModel.User.islevelMax)
        {
            // With no upgrade running, a normal level-up starts; otherwise the player is offered a
            // quick finish.
            if (TownModel.User.next_level_time == 0)
            {
                TownRequest.TownLevelUp();
            }
            else
            {
                int lefttime = TownModel.User.next_level_time - GameTimeTool.ServerTime();
                if (lefttime > 0)
                {
                    // Remaining seconds divided by time_cost_rate, rounded up: 250 seconds at a
                    // rate of 60 gives 5.
                    int cooltime = UnityEngine.Mathf.CeilToInt((float)lefttime / (float)ConfigModel<GameConfigConfig>.User.time_cost_rate);
                    AlertHelper.Ask(TextConfig.Tr(10200065, cooltime), () =>
                    {
                        TownRequest.TownQuickLevelUp();
                    });
                }
            }
           
        }
    }

    static AlertTrueCallback dcs;
    public void OnEndEdit(string text)
    {
        // Each rejected name shows a message and reselects the input so it can be corrected; only
        // a non-empty name of at most 6 characters that passes the mask-word check is sent.
        if (string.IsNullOrEmpty(text))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200033));
            VELDEBEXName.Select();
        }
        else if (MaskWordTool.HaveMaskWord(text))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200001));
            VELDEBEXName.Select();
        }
        else if (text.Length > 6)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10102017));
            VELDEBEXName.Select();
        }
        else
        {
            TownRequest.SetTownName(text);
        }
       
    }
    public void __Town_SetTownName()
    {
        // Overwrites the input with the name held in TownModel.
        VELDEBEXName.text = TownModel.User.town_name;
    }

    void Update()
    {
        if (_isAffirmLvTown==true)
        {
            // The flag is cleared before sending, so each raise sends one request.
            _isAffirmLvTown = false;
            TownRequest.TownAffirmLevelUp();
        }
    }


 public void __Town_LvTown()
    {
        VELDEBEXCd.EndTime = TownModel.User.next_level_time - GameTimeTool.ServerTimeOffset;
    }

    public void __Town_QuickLvTown()
    {
        // Zeroing the end time stops the countdown before the labels are refreshed.
        VELDEBEXCd.EndTime = 0;
        __Town_AffirmLvTown();
    }
    public void OnCdUpdate(CoolDown cd, int cdtime)
    {
        // The format is chosen by remaining seconds: 90000 takes the first branch, 5400 the
        // second, 120 the third, and anything under 60 the localized text.
        if (cdtime >= 24 * 3600)
        {
            cd.TimeFormat = "%D#$5929$#";
        }
        else if (cdtime >= 3600)
        {
            cd.TimeFormat = "%H#$3488f1$#";
        }
        else if (cdtime >= 60)
        {
            cd.TimeFormat = "%MM#$5206$#";
        }
        else
        {
            cd.TimeFormat = TextConfig.Tr(10300005);
        }
        cd.SetTimeFormat(true);
    }

    public void OnCdOver()
    {
        // Fires the confirm only if an upgrade is scheduled and its server time has already
        // passed.
        if (TownModel.User.next_level_time > 0 && TownModel.User.next_level_time < GameTimeTool.ServerTime())
        {
            _isAffirmLvTown = true;
        }
    }

    public void __Town_AffirmLvTown()
    {
        // Same text choice as in Start, plus a refresh of the town level label.
        if (TownModel.User.islevelMax)
        {
            VELDEBEXCd.SetText(TextConfig.Tr(10300004));
        }
        else
        {
            VELDEBEXCd.SetText(TextConfig.Tr(10300001));
        }
        VELDEBEXLevel.text = TextConfig.Tr(10300012) + TownModel.User.level;
    }

    
}

/*
 * Keeps static battle flags and a speed level, and turns them into Unity's Time.timeScale. The
 * four battle setters each recompute the scale, while LastBattleSpeedLevel is written through to
 * LocalData. Initialize loads the saved level, BattleStart restores it, and BattleFinish saves the
 * current level and resets to normal speed.
 */
using UnityEngine;

public class GameOption
{
    static bool _battlePause = false;
    static bool _battleViewOpen;
    static bool _battleAuto;
    static int _battleSpeedLevel;
    static int _lastBattleSpeedLevel;

    public GameOption() { }

    public static bool BattlePause
    {
        get { return _battlePause; }
        set
        {
            _battlePause = value;
            UpdateBattleSpeed();
        }
    }

    public static bool BattleViewOpen
    {
        get { return _battleViewOpen; }
        set
        {
            _battleViewOpen = value;
            UpdateBattleSpeed();
        }
    }

    public static bool BattleAuto
    {
        get { return _battleAuto; }
        set
        {
            _battleAuto = value;
            UpdateBattleSpeed();
        }
    }

    public static int BattleSpeedLevel
    {
        get { return _battleSpeedLevel; }
        set
        {
            _battleSpeedLevel = value;
            UpdateBattleSpeed();
        }
    }

    // battle speed
    public static int LastBattleSpeedLevel
    {
        get { return _lastBattleSpeedLevel; }
        set 
        { 
            _lastBattleSpeedLevel = value; 
            LocalData.SetInt(LocalDataType.LastBattleSpeedLevel, value);
        }
    }

    public static void Initialize()
    {
        Time.timeScale = 1;

        _lastBattleSpeedLevel = LocalData.GetInt(LocalDataType.LastBattleSpeedLevel);
    }

    /// <summary>
    /// An active pause or open view freezes time at 0. Otherwise each level adds 0.5 to the scale,
    /// so level 2 gives 1 + 2 * 0.5 = 2.0.
    /// </summary>
    public static void UpdateBattleSpeed()
    {
        if (_battlePause || _battleViewOpen)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1 + _battleSpeedLevel * 0.5f;
        }
    }

  
    public static void BattleStart()
    {
        BattlePause = false;
        BattleAuto = false;
        BattleViewOpen = false;
        // Each assignment calls UpdateBattleSpeed, so the final time scale follows the restored
        // level.
        BattleSpeedLevel = LastBattleSpeedLevel;
    }

    public static void BattleFinish()
    {
        // This must run before the reset below, which would otherwise store 0.
        LastBattleSpeedLevel = BattleSpeedLevel;

        BattlePause = false;
        BattleAuto = false;
        BattleViewOpen = false;
        BattleSpeedLevel = 0;

        Time.timeScale = 1;
    }
}

using UnityEngine;

/// <summary>
/// 小镇主界面
/// </summary>
public class TownView : ViewController
{
    public GameObject TownMenus;
    public TilemapInterface Tilemap;

    public override ViewQueue MyViewQueue { get { return ViewQueue.MasterView; } }

    public override AidViewType MyAidType { get { return AidViewType.None; } }

    protected override void Awake()
    {
        base.Awake();
        if (Tilemap != null)
        {
            Tilemap.TownView = this;
        }
        else if (TilemapInterface.I != null)
        {
            TilemapInterface.I.TownView = this;
        }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        TownMenus.SetActiveEx(!TownModel.User.IsFriendTown);
    }
}

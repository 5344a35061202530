/*
 * Links the town's main view to the tilemap when it wakes. For the player's own town it opens the
 * top bar and shows the town menus; a friend's town gets neither, going by
 * TownModel.User.IsFriendTown.
 */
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
        // The assigned Tilemap field comes first, and the static TilemapInterface.I is used only
        // when no Tilemap is assigned. If both are null, nothing is linked.
        if (Tilemap != null)
        {
            Tilemap.TownView = this;
        }
        else if (TilemapInterface.I != null)
        {
            TilemapInterface.I.TownView = this;
        }
    }

    void Start()
    {
        // 自己小镇的顶栏（名字、等级、升级），如 HomeView 打开 HomeTopView
        if (!TownModel.User.IsFriendTown)
        {
            Navigation.OpenViewAsync<TownTopView>(false);
        }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        TownMenus.SetActiveEx(!TownModel.User.IsFriendTown);
    }
}

/*
 * Binds the player's helper trumps to the element slots and opens the trump list to change them.
 * RefreshUI pairs slot i with PlayerModel.HelperTrumps[i]. Clicking a slot records the
 * player-element purpose and the one-based slot number, then opens TrumpListView.
 * SetMainElementTrump opens the same list for the main element instead.
 */
using UnityEngine;

public class PlayerTrumpPage : ViewController {

    public TeamTrumpIcon[] ElementTrumps;
    TrumpModel[] _models;

    public override ViewQueue MyViewQueue { get { return ViewQueue.ViewPage; } }
    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        _models = PlayerModel.HelperTrumps;
        for (int i = 0, count = _models.Length; i < count; i++)
        {
            ElementTrumps[i].SetPlayerTrump(_models[i]);
        }
    }

    public void OnClickTeamTrumpIcon(object o)
    {
        TeamTrumpIcon target = o as TeamTrumpIcon;
        TrumpModel.TrumpFor = TrumpChooseFrom.PlayerElementTrump;
        // Slot indexes start at 0, but element numbers start at 1, so slot 0 selects element 1.
        PlayerModel.SetTrumpElement(target.Index + 1);
        ViewController.Navigation.OpenViewAsync<TrumpListView>(true, null);
    }

    public void SetMainElementTrump()
    {
        TrumpModel.TrumpFor = TrumpChooseFrom.PlayerMainElementTrump;
        ViewController.Navigation.OpenViewAsync<TrumpListView>(true, null);
    }
}

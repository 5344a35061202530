/*
 * Shows one card slot in the team screen. A null model switches the slot to the tip placeholder.
 * Otherwise the slot shows icon, element, rarity and stars, plus HP, Atk and Spd in the Detail
 * state. SetPlayerTrump and SetFriendTrump both go through SetTeamTrump with the None state. The
 * icon, detail and star steps are virtual, so subclasses can change them.
 */
using UnityEngine;

public class TeamTrumpIcon : TableViewCell
{
    public UIImage Icon;
    public UIImage Element;
    public UIImage Rarity;
    public UIImage[] stars;
    public UIText Name;
    public UIText HP;
    public UIText Atk;
    public UIText Spd;
    public GameObject InfoGo;
    public GameObject DetailGo;
    public GameObject Tips;//"请选择卡牌"
    public TrumpModel Model;

    public void SetTeamTrump(TrumpModel model, TeamShowState teamShowState)
    {
        // Model is stored even when null, so it always reflects what the slot shows.
        Model = model;
        if (model == null)
        {
            // Returns early, so DetailGo keeps whatever state it had.
            SetDefault();
            return;
        }
        Tips.SetActiveEx(false);
        InfoGo.SetActiveEx(true);
        SetIcon(model);
        SetStars(model.star);
        if (DetailGo != null)
        {
            // DetailGo is optional; only the Detail state shows it.
            DetailGo.SetActiveEx(teamShowState == TeamShowState.Detail);
        }
        if (teamShowState == TeamShowState.Detail)
        {
            SetDetail(model);
        }
    }

    /// <summary>
    /// 玩家的属性助战卡牌
    /// </summary>
    public void SetPlayerTrump(TrumpModel model)
    {
        SetTeamTrump(model, TeamShowState.None);
    }

    /// <summary>
    /// 好友的属性助战卡牌，自己的空位显示提示
    /// </summary>
    public void SetFriendTrump(TrumpModel model, bool isSelf)
    {
        SetTeamTrump(model, TeamShowState.None);
        if (model == null)
        {
            // Replaces the tip that SetDefault turned on: an empty friend slot hides it, and the
            // player's own empty slot keeps it.
            Tips.SetActiveEx(isSelf);
        }
    }

    private void SetDefault()
    {
        InfoGo.SetActiveEx(false);
        Tips.SetActiveEx(true);
    }

    protected virtual void SetIcon(TrumpModel model)
    {
        Icon.spriteInfo = model.Config.GetIcon();
        Element.spriteInfo = model.Config.GetElementIcon();
        Rarity.spriteInfo = model.Config.GetRarityIcon();
        if (Name != null)
        {
            Name.text = model.Config.trump_name;
        }
    }

    protected virtual void SetDetail(TrumpModel model)
    {
        // Concatenating with "" gives the number's decimal text.
        HP.text = "" + model.Hp;
        Atk.text = "" + model.Atk;
        Spd.text = "" + model.Spd;
    }

    protected virtual void SetStars(int star)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            // The first star slots are filled: star 3 with 5 slots gives 3 filled and 2 empty.
            stars[i].spriteInfo = GameImageTool.GetStarIcon(i < star);
        }
    }
}

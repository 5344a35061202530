/*
 * Dialog offering three ways to restore AP: one stone item, one parts item, or a faith payment
 * whose price depends on PlayerModel.ApBuyTimes. Start reads configs and holdings once, then sets
 * icons, counts and button enabled states. Each click handler sends StoreRequest.FaithToAp with
 * type 1, 2 or 3. __User_FaithToAp closes the dialog. OnViewOpenBegan plays a short scale pop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EnergyTipView : ViewController
{
    public UIImage TipIcon1;
    public UIImage TipIcon2;
    public UIText TipText1;
    public UIText TipText2;
    public UIText TipText3;
    public UIText CountText1;
    public UIText CountText2;
    public UIText CountText3;
    public VELDEBEXButton Btn1;
    public VELDEBEXButton Btn2;
    public VELDEBEXButton Btn3;
    public Transform AniTrans;

    public UIText Tips;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }
    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    void Start()
    {
        // Keys 1 and 2 of the ApBuy config supply the stone and parts item ids.
        var stonekind = ExtraType.GetRarity(GameConfigConfig.User.ApBuy, 1);
        var partskind = ExtraType.GetRarity(GameConfigConfig.User.ApBuy, 2);
        var maxTime = GameConfigConfig.User.ApCost.Count;
        var currencyIndex = PlayerModel.ApBuyTimes;
        var needCurrency = 0;
        // The price is looked up with buy count + 1, capped at the table size. With 3 ApCost
        // entries, 0 buys uses key 1, and 5 buys uses key 3, so the last price repeats.
        if (maxTime > currencyIndex)
        {
            needCurrency = ExtraType.GetRarity(GameConfigConfig.User.ApCost, currencyIndex + 1);
        }
        else
        {
            needCurrency = ExtraType.GetRarity(GameConfigConfig.User.ApCost, maxTime);
        }

        var stoneConfig = ItemConfig.Get(stonekind);
        var stone = ItemModel.Get(stonekind.ToString());
        var partConfig = ItemConfig.Get(partskind);
        var part = ItemModel.Get(partskind.ToString());

        TipIcon1.spriteInfo = stoneConfig.GetIcon();
        TipIcon1.SetNativeSize();
        TipText1.text = stoneConfig.item_name + " x1";
        var fomat = TextConfig.Tr(11900005);
        // A missing model or a zero count both disable the button and show 0.
        if (stone == null || stone.num == 0)
        {
            Btn1.SetEnabled(false);
            CountText1.text = string.Format(fomat, 0);
        }
        else
        {
            CountText1.text = string.Format(fomat, stone.num);
            Btn1.SetEnabled(true);
        }
        TipIcon2.spriteInfo = partConfig.GetIcon();
        TipIcon2.SetNativeSize();
        TipText2.text = partConfig.item_name + " x1";
        if (part == null || part.num == 0)
        {
            Btn2.SetEnabled(false);
            CountText2.text = string.Format(fomat, 0);
        }
        else
        {
            Btn2.SetEnabled(true);
            CountText2.text = string.Format(fomat, part.num);
        }

        // Faith and free faith are pooled. For example, 30 + 20 against a price of 60 disables the
        // button and turns the text red.
        if (PlayerModel.faith + PlayerModel.faith_free < needCurrency)
        {
            TipText3.color = Color.red;
            Btn3.SetEnabled(false);
        }
        else
        {
            // Normal text colour, with RGB given in 0–1 units.
            TipText3.color = new Color(121f / 255, 78f / 255, 25f / 255);
            Btn3.SetEnabled(true);
        }

        TipText3.text = TextConfig.Tr(11900006, needCurrency);
        CountText3.text = string.Format(fomat, PlayerModel.faith + PlayerModel.faith_free);
        Tips.text = TextConfig.Tr(11900031);
    }

    public void OnClickType1()
    {
        StoreRequest.FaithToAp(1);
    }

    public void OnClickType2()
    {
        StoreRequest.FaithToAp(2);
    }

    public void OnClickType3()
    {
        StoreRequest.FaithToAp(3);
    }

    public void __User_FaithToAp()
    {
        OnCloseClick();
    }

    public void OnViewOpenBegan()
    {
        // Grows to 1.1× over 0.1s, then returns to 1× over 0.08s.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() =>
        {
            AniTrans.DOScale(Vector3.one, 0.08f);
        });
    }

    public void OnViewOpenEnded()
    {

    }

    public void OnViewCloseBegan()
    {

    }

    public void OnViewCloseEnded()
    {

    }
}

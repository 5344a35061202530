/*
 * Plays the staged reveal of a memory lottery result, driven by taps on the screen. Init reads the
 * config of the first result id and loads the idle, card-back, card-front and role-coin assets. It
 * also fills in the card art, rarity marks, stars and name before any animation starts. OnClick
 * moves a State machine forward: each Wait state starts a timed coroutine, and taps during a
 * running stage are ignored. Each coroutine ends by setting the next Wait state and showing the
 * skip button again. When lotteryRoleCoin is non-negative, a Change stage is added and leaving
 * returns to the main scene; otherwise leaving opens the memory's AVG story.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class MemoryLotteryEffectView : ViewController
{
    /// <summary>
    /// Stages alternate between waiting for a tap (the Wait values) and a running animation;
    /// OnClick starts work only from the waiting ones.
    /// </summary>
    public enum State
    {
        WaitLotteryCard,
        LotteryCard,
        WaitFlipCard,
        FlipCard,
        WaitChange,
        Change,
        WaitExit,
    }

    public SpriteRenderer Bg1;
    public SpriteRenderer Bg2;
    public VELDEBEXButton SkipBtn;

    public SkeletonAnimation Baize;
    public AssetBundleLoader Idle;
    public AssetBundleLoader Click1;
    public AssetBundleLoader Click2;
    public AssetBundleLoader RoleCoin;
    State state = State.WaitLotteryCard;

    public GameObject BackRarity;
    public GameObject ForeRarity;

    public GameObject CardForeRoot;
    public UIImage CardFore;
    public UIImage CardForeFrame;
    public UISpriteRenderer CardBack;

    public UIImage[] Stars;
    public UIText Name;

    /// <summary>
    /// Rarity marks inside the role-coin asset, indexed by rarity minus one; they are filled in
    /// Init only when the role-coin path runs.
    /// </summary>
    GameObject[] RoleCoinRarityObjs = new GameObject[4];
    /// <summary>
    /// Indexed the same way as RoleCoinRarityObjs, so rarity 1 to 4 picks elements 0 to 3.
    /// </summary>
    public Sprite[] RoleCoinRarityImgs = new Sprite[4];
    public override ViewQueue MyViewQueue { get { return ViewQueue.MasterView; } }
    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.None;
        }
    }
    void Start()
    {
        Init();
    }
    public void Init()
    {
        var config = ConfigModel<MemoryConfig>.Get(MemoryLotteryModel.resultIds[0]); //抽的都是一种背景
        Bg1.SetActiveEx(true);
        Bg2.SetActiveEx(false);
        state = State.WaitLotteryCard;
        Idle.Load();
        Click1.Load();
        Click2.Load();
        // A negative lotteryRoleCoin skips the role-coin asset here; the same test later decides
        // between the Change stage and the story exit.
        if (MemoryLotteryModel.lotteryRoleCoin >= 0)
        {
            RoleCoin.Load();
            RoleCoin.Find<SpriteRenderer>("zhuti/yaohun").sprite = RoleCoinRarityImgs[config.rarity - 1];
            RoleCoinRarityObjs[0] = RoleCoin.FindObject("r");
            RoleCoinRarityObjs[1] = RoleCoin.FindObject("s");
            RoleCoinRarityObjs[2] = RoleCoin.FindObject("sr");
            RoleCoinRarityObjs[3] = RoleCoin.FindObject("ssr");
            // Exactly one mark stays visible: for rarity 3, only index 2 (the "sr" object) is
            // active.
            for (int i = 0; i < RoleCoinRarityObjs.Length; i++)
            {
                if (i == config.rarity - 1)
                {
                    RoleCoinRarityObjs[i].SetActiveEx(true);
                }
                else
                {
                    RoleCoinRarityObjs[i].SetActiveEx(false);
                }
            }
        }

        Idle.SetActiveEx(true);
        Click1.SetActiveEx(false);
        Click2.SetActiveEx(false);
        RoleCoin.SetActiveEx(false);
        SkipBtn.SetActiveEx(true);
        // Baize is taken from the loaded idle asset and set to loop its "idle" animation on track
        // 0.
        Baize = Idle.Find<SkeletonAnimation>("My3 (1)");
        Baize.AnimationState.SetAnimation(0, "idle", true);
        CardBack = Click1.Find<SpriteRenderer>("huangjing/zhuti/kapai").GetOrAddComponent<UISpriteRenderer>();
        CardBack.spriteInfo = config.GetMemoryIconBack();
        // Picks the rarity marks on the card front (Click2) and the card back (Click1); a rarity
        // outside 1 to 4 leaves both fields at their serialized values.
        switch (config.rarity)
        {
            case 1:
                ForeRarity = Click2.FindObject("zhuti/r");
                BackRarity = Click1.FindObject("huangjing/zhuti/1/r");
                break;
            case 2:
                ForeRarity = Click2.FindObject("zhuti/s");
                BackRarity = Click1.FindObject("huangjing/zhuti/1/s");
                break;
            case 3:
                ForeRarity = Click2.FindObject("zhuti/sr");
                BackRarity = Click1.FindObject("huangjing/zhuti/1/sr");
                break;
            case 4:
                ForeRarity = Click2.FindObject("zhuti/ssr");
                BackRarity = Click1.FindObject("huangjing/zhuti/1/ssr");
                break;
        }
        ForeRarity.SetActiveEx(true);
        BackRarity.SetActiveEx(true);
        // The card-front UI is reparented into the Click2 asset's memory slot so it is shown as
        // part of that asset, and then its transform is reset there.
        CardForeRoot.transform.SetParent(Click2.Find<Transform>("zhuti/kaipai/Memory"));
        CardForeRoot.transform.Init();
        CardFore = CardForeRoot.transform.Find("VELDEBEXMaskImage/Icon").GetComponent<UIImage>();
        CardFore.spriteInfo = config.GetFGIcon();
        CardForeFrame = CardForeRoot.transform.Find("MemoryFrame").GetComponent<UIImage>();
        CardForeFrame.spriteInfo = config.GetMemoryFGFrame();
        // config.Pos places the icon inside its mask for each memory.
        CardFore.rectTransform.anchoredPosition = config.Pos;
        // Rarity also sets the star count: rarity 2 shows Stars[0] and Stars[1] and hides the
        // rest.
        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].SetActiveEx(i < config.rarity);
        }
        Name.text = config.name;
    }

    public void OnClick()
    {
        // Running stages fall through their empty cases, so a tap during an animation does
        // nothing.
        switch (state)
        {
            case State.WaitLotteryCard:
                StopAllCoroutines();
                StartCoroutine(LotteryCard());
                break;
            case State.LotteryCard:
                break;
            case State.WaitFlipCard:
                StopAllCoroutines();
                StartCoroutine(FlipCard());
                break;
            case State.FlipCard:
                break;
            // Stopping coroutines first matters here: FlipCard may still be waiting to start
            // Change on its own, and a tap cancels that wait so Change runs once.
            case State.WaitChange:
                StopAllCoroutines();
                StartCoroutine(Change());
                break;
            case State.Change:
                break;
            case State.WaitExit:
                Skip();
                break;
        }
    }

    /// <summary>
    /// Card-back stage: shows Click1, swaps the backgrounds after 2 seconds and accepts the next
    /// tap 3 seconds after the start.
    /// </summary>
    System.Collections.IEnumerator LotteryCard()
    {
        SkipBtn.SetActiveEx(false);
        Idle.SetActiveEx(false);
        Click1.SetActiveEx(true);
        state = State.LotteryCard;
        yield return Yielders.GetWaitForSeconds(2f);

        Bg1.SetActiveEx(false);
        Bg2.SetActiveEx(true);
        yield return Yielders.GetWaitForSeconds(1f);
        SkipBtn.SetActiveEx(true);
        state = State.WaitFlipCard;
    }

    /// <summary>
    /// Flip stage: Click2 is shown over Click1, which is hidden half a second later. With a role
    /// coin, it then sets WaitChange and starts Change itself if no tap arrives within 1.5 seconds.
    /// </summary>
    System.Collections.IEnumerator FlipCard()
    {
        SkipBtn.SetActiveEx(false);
        Click2.SetActiveEx(true);
        state = State.FlipCard;
        yield return Yielders.GetWaitForSeconds(0.5f);
        Click1.SetActiveEx(false);
        yield return Yielders.GetWaitForSeconds(2f);
        SkipBtn.SetActiveEx(true);
        if (MemoryLotteryModel.lotteryRoleCoin >= 0)
        {
            state = State.WaitChange;
            yield return Yielders.GetWaitForSeconds(1.5f);
            StartCoroutine(Change());
        }
        else
            state = State.WaitExit;
    }

    /// <summary>
    /// Role-coin stage: shows the coin over the card, hides the card after 1 second and waits for
    /// the exit tap 2.5 seconds after the start.
    /// </summary>
    System.Collections.IEnumerator Change()
    {
        SkipBtn.SetActiveEx(false);
        RoleCoin.SetActiveEx(true);
        state = State.Change;
        yield return Yielders.GetWaitForSeconds(1f);
        Click2.SetActiveEx(false);
        yield return Yielders.GetWaitForSeconds(1.5f);
        SkipBtn.SetActiveEx(true);
        state = State.WaitExit;
    }

    /// <summary>
    /// Leaves the reveal: with a role coin it returns to the main scene; otherwise it sets the
    /// switch state and then opens the story named by the memory's call_memory.
    /// </summary>
    public void Skip()
    {
        if (MemoryLotteryModel.lotteryRoleCoin >= 0)
            NavigateController.SwitchScene<MainScene>(true);
        else
        {
            var config = ConfigModel<MemoryConfig>.Get(MemoryLotteryModel.resultIds[0]);
            NavigateController.SwitchState = SceneSwitchState.MemoryLotteryToAvg;
            YLAVGView.SwitchToAVG(config.call_memory);
        }
    }

    /// <summary>
    /// Shares a screen capture, using localized keys for the title and text.
    /// </summary>
    public void OnShare()
    {
        var shareData = new ShareData();
        shareData.type = ShareShowType.Text_Image;
        shareData.title = "#$MemoryLotteryEffectView_Share_Title$#";
        shareData.text = string.Format("#$MemoryLotteryEffectView_Share_Text$#");
        ShareSDKHelp.I.ShareByCaptureScreen(shareData);
    }
}

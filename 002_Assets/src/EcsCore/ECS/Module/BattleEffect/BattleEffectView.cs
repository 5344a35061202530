/*
 * Shows the battle's screen-wide effects: trump skill, round counter, boss warning, battle start,
 * wave end, victory and defeat. Start loads the trump effect, caches the sprite that shows its
 * icon, and calls Preload(false) to hide every effect object. Most Play methods only switch an
 * object on, while ShowBegin and SetTurn go through ShowGameObject, which hides the object again
 * after two seconds. The defeat effect is loaded again on each call, and its asset path depends on
 * the remaining battle time.
 */
using System.Collections;
using System.Collections.Generic;
using static BattleECS;
using UnityEngine;

public class BattleEffectView : MonoBehaviour
{
    public GameObject TrumpSkill;
    public GameObject RoundIndex;
    public GameObject BossMask;
    public GameObject BattleBegin;
    public GameObject WaveEnd;
    public GameObject BattleVictory;
    public GameObject BattleFaildEff;

    public UISpriteRenderer TrumpImg;
    public UIText CurTurn;
    public UIText MaxTurn;

	// Use this for initialization
	void Start ()
    {
        TrumpSkill.GetComponent<AssetBundleLoader>().Load();
        TrumpSkill.GetComponent<AssetBundleLoader>().SetLayer("UI", 1, true);

        // The icon sprite inside the loaded trump asset gets a UISpriteRenderer so that its sprite
        // can be set from config.
        TrumpImg = TrumpSkill.GetComponent<AssetBundleLoader>().Find<SpriteRenderer>("faqi/Faqi").GetOrAddComponent<UISpriteRenderer>();
        
        Preload(false);
    }

    /// <summary>
    /// Switches all seven effect objects on or off together; passing true shows every effect at
    /// once.
    /// </summary>
    public void Preload(bool begin)
    {
        TrumpSkill     .SetActiveEx(begin);
        RoundIndex     .SetActiveEx(begin);
        BossMask       .SetActiveEx(begin);
        BattleBegin    .SetActiveEx(begin);
        WaveEnd        .SetActiveEx(begin);
        BattleVictory  .SetActiveEx(begin);
        BattleFaildEff.SetActiveEx(begin);
    }

    public void ShowBegin()
    {
        StartCoroutine(ShowGameObject(BattleBegin, 2));
    }

    /// <summary>
    /// Waits delay seconds when it is positive, shows obj, and hides it again after hidetime
    /// seconds; a hidetime of zero or less leaves it shown.
    /// </summary>
    IEnumerator ShowGameObject(GameObject obj, float hidetime, float delay = 0)
    {
        if(delay > 0) yield return new WaitForSeconds(delay);
        obj.SetActiveEx(true);
        if(hidetime > 0)
        {
            yield return new WaitForSeconds(hidetime);
            obj.SetActiveEx(false);
        }
    }

    public void SetTurn(int turn)
    {
        // The turn is zero-based, so turn 0 shows as 1 out of the stage's waveMax.
        CurTurn.text = (turn + 1).ToString();
        MaxTurn.text = ECS.Stage.waveMax.ToString();
        StartCoroutine(ShowGameObject(RoundIndex, 2, 0));
        RoundIndex.SetActiveEx(true);
    }

    public void SetTrumpIcon(TrumpConfig config)
    {
        // The icon is looked up here if it has not been cached yet.
        if(TrumpImg == null)
            TrumpImg = TrumpSkill.GetComponent<AssetBundleLoader>().Find<SpriteRenderer>("faqi/Faqi").GetOrAddComponent<UISpriteRenderer>();
        SpriteRenderer sprite = TrumpImg.GetComponent<SpriteRenderer>();
        // This layer and order match the "UI" layer, order 1, set on the trump asset in Start.
        sprite.sortingLayerName = "UI";
        sprite.sortingOrder = 1;        
        TrumpImg.spriteInfo = config.GetIconBig();
    }

    public void PlayTrump(int id)
    {
        SetTrumpIcon(ConfigModel<TrumpConfig>.Get(id));
        TrumpSkill.SetActiveEx(true);
    }

    public void HideTurn()
    {
        RoundIndex.SetActiveEx(false);
    }

    public void PlayWaveEnd()
    {
        WaveEnd.SetActiveEx(true);
    }

    public void PlayBossMask()
    {
        BossMask.SetActiveEx(true);
    }

    public void PlayBattleVictory()
    {
        BattleVictory.SetActiveEx(true);
    }

    public void PlayBattleFaild()
    {
        AssetBundleLoader loader = BattleFaildEff.GetComponent<AssetBundleLoader>();
        if(loader.Asset != null)
        {
            Destroy(loader.Asset);
            loader.Asset = null;
        }
        
        // A remaining battle time of zero or less counts as time running out; any other defeat
        // uses the plain loss effect.
        if(ECS.Stage.battleTimeDown <= 0)
        {
            loader.Path = "battle_timeup";
        }
        else
        {
            loader.Path = "battle_lose";
        }

        loader.Load();

        // The loaded asset is moved to the first sibling position under its parent.
        loader.Asset.transform.SetSiblingIndex(0);
        BattleFaildEff.SetActiveEx(true);
    }
}

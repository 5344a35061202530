/*
 * Result-screen cell for one role in the battle, showing its level, experience gained and
 * affection, and animating the experience bar. SetUnitData must run first: it stores the battle
 * entity and draws the state before the battle from the reward's old level and experience.
 * PlayRoleExp then compares that with the current role model, animates the gain, sets Played and
 * tells the result view it has finished.
 */
using System.Collections;
using System.Collections.Generic;
using static BattleECS;
using UnityEngine;
using UnityEngine.UI;

public class BattleResultRoleCell : MonoBehaviour
{
    public UIImage RoleHead;
    public GameObject LevelUpImage;

    public UIText Level;
    public UIText ExpAdd;
    public VELDEBEXMaskSlider Slider;

    public UIText Love;
    public UIText LoveAdd;
    public UIText LoveMax;

    public BattleResultView ResultView;

    private BattleEntity Data;
    public bool Played;
	// Use this for initialization
	void Start ()
    {
    }

    private void Update()
    {
    }

    public void SetUnitData(BattleEntity data)
    {
        Data = data;
        // The role model holds the values after the reward, while data.Reward keeps the ones from
        // before it.
        RoleModel model = UserModel<RoleModel, RoleConfig>.Get(data.Info.id.ToString());
        RoleHead.spriteInfo = ConfigModel<SkinConfig>.Get(model.Config.skin_default).GetIcon(data.Info.star);
        RoleHead.SetNativeSize();
        LevelUpImage.SetActiveEx(false);
        Level.text = data.Info.level.ToString();
        ExpAdd.text = "+0";
        RoleSupConfig cfg = ConfigModel<RoleSupConfig>.Get(data.Reward.oldlevel);
        // The bar fill is experience over the level's requirement, so 30 of 120 gives 0.25.
        float percent =(float)data.Reward.oldexp / cfg.exp;
        Slider.SetFillAmount(percent);
        // At maximum affection, only the max label is shown.
        if(model.love >= model.max_love)
        {
            Love.gameObject.SetActiveEx(false);
            LoveAdd.gameObject.SetActiveEx(false);
            LoveMax.gameObject.SetActiveEx(true);
        }
        else
        {
            Love.gameObject.SetActiveEx(true);
            Love.text = model.love.ToString();
            LoveMax.gameObject.SetActiveEx(false);
            LoveAdd.gameObject.SetActiveEx(false);
        }
        Played = false;
    }

    public void PlayRoleExp()
    {
        StartCoroutine(OnRoleExpPlaying());
    }

    IEnumerator OnRoleExpPlaying()
    {
        RoleModel model = UserModel<RoleModel, RoleConfig>.Get(Data.Info.id.ToString());

        // The number of levels gained, measured against the entity info's level.
        int lvup = model.level - Data.Info.level;
        if (lvup == 0)
        {
            BattleResultView.ValueChange(ExpAdd, 0, model.exp - Data.Reward.oldexp, "+{0}", 0.3f);
            RoleSupConfig cfg = ConfigModel<RoleSupConfig>.Get(Data.Info.level);
            float time = BattleResultView.SliderValueChange(
                Slider, (float)Data.Reward.oldexp / cfg.exp, (float)model.exp / cfg.exp, 0.3f);
            yield return new WaitForSeconds(time);
        }
        else
        {
            RoleSupConfig old_lv_cfg = ConfigModel<RoleSupConfig>.Get(Data.Reward.oldlevel);
            // Total experience gained is the rest of the old level, plus each full level in
            // between, plus the experience into the new level. For example, level 5 at 80 of 100
            // rising to level 7 at 30 gives 20, plus level 6's requirement, plus 30.
            int exp = old_lv_cfg.exp - Data.Reward.oldexp;
            for (int i = Data.Reward.oldlevel + 1; i < model.level; i++)
            {
                RoleSupConfig cfg = ConfigModel<RoleSupConfig>.Get(i);
                exp += cfg.exp;
            }
            exp += model.exp;
            // The count-up takes 0.1 seconds more per extra level, 0.4 for one level and 0.6 for
            // three, matching the bar durations requested below.
            BattleResultView.ValueChange(Level, Data.Reward.oldlevel, model.level, "{0}", 0.2f + (lvup - 1) * 0.1f + 0.2f);
            BattleResultView.ValueChange(ExpAdd, 0, exp, "+{0}", 0.2f + (lvup-1) * 0.1f + 0.2f);

            // The bar first fills the rest of the old level, then one full bar per level in
            // between, then the part of the new level.
            float time = BattleResultView.SliderValueChange(
                Slider, (float)Data.Reward.oldexp / old_lv_cfg.exp, 1f, 0.2f);
            yield return new WaitForSeconds(time);

            for (int i = Data.Reward.oldlevel + 1; i < model.level; i++)
            {
                time = BattleResultView.SliderValueChange(
                    Slider, 0, 1, 0.1f);
                yield return new WaitForSeconds(time);
            }

            RoleSupConfig new_lv_cfg = ConfigModel<RoleSupConfig>.Get(model.level);
            time = BattleResultView.SliderValueChange(
                Slider, 0, (float)model.exp / new_lv_cfg.exp, 0.2f);
            yield return new WaitForSeconds(time);

        }

        // Played marks this cell as finished before the result view is told.
        Played = true;
        ResultView.OnRoleExpChangeFinished();
    }
}

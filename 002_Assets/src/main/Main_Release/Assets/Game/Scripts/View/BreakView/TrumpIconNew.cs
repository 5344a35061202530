/*
 * Table cell that draws one trump icon: portrait, frame, element, stars, lock, team or helper tag,
 * selection highlight and several counters. Its many Set methods build on two helpers,
 * SetNormalFrame for the config art and SetStars for the star row. The model-based SetModel also
 * sets the lock state, and for the cell at index 0 it shows a replacement tip depending on where
 * the list was opened from. The four-argument SetModel chooses extras by TrumpTag and then shows
 * the level text.
 */
using UnityEngine;

public class TrumpIconNew : TableViewCell
{
    public static Vector2 CellSize = new Vector2(160,170);
    /// <summary>
    /// 普通框
    /// </summary>
    public UIImage FrameBG;
    /// <summary>
    /// 普通框
    /// </summary>
    public UIImage Frame;
    /// <summary>
    /// 头像
    /// </summary>
    public UIImage Icon;
    /// <summary>
    /// 属性
    /// </summary>
    public UIImage Element;
    /// <summary>
    /// 锁
    /// </summary>
    public UIImage Lock;
    /// <summary>
    /// 星级
    /// </summary>
    public GameObject[] Stars;
    /// <summary>
    /// 队伍中的标记
    /// </summary>
    public GameObject FormTag;
    /// <summary>
    /// 队伍标记文本
    /// </summary>
    public UIText FormTxt;
    /// <summary>
    /// 选择中
    /// </summary>
    public GameObject SelectedGo;
    /// <summary>
    /// 新标签
    /// </summary>
    public GameObject NewTag;
    //碎片是否满足
    public UIText HaveNeed;
    //需求格式化
    private static string EvoFormat = "{0}/{1}";
    /// <summary>
    /// The warning format colours the second value red; SetHaveNeed passes need first and have
    /// second.
    /// </summary>
    private static string EvoWarnFormat = "{0}/<color=#FF0000>{1}</color>";
    public GameObject RemoveTipGo; //队伍在上阵时不能选择
    public GameObject InfoGo;

    public UIImage RoleChip;
    public GameObject RoleCoin;
    public UIText CoinCount;

    public GameObject LevelGo;
    public UIText Level;

    public void SetModel(TrumpModel model, TrumpSortType sortType = TrumpSortType.Evo, TrumpChooseFrom _from = TrumpChooseFrom.None)
    {
        // Only the first cell checks where the list was opened from; every other cell shows the
        // info block and hides the removal tip.
        if (Index == 0)
        {
            switch (_from)
            {
                case TrumpChooseFrom.None:
                    // Each toggle checks activeSelf first, so SetActiveEx runs only when the state
                    // actually changes.
                    if (RemoveTipGo.activeSelf)
                        RemoveTipGo.SetActiveEx(false);
                    if (!InfoGo.activeSelf)
                        InfoGo.SetActiveEx(true);
                    break;
                case TrumpChooseFrom.Team:
                    // When this trump is the one being replaced, the cell shows only the removal
                    // tip and returns before stars, frame and lock are drawn.
                    if (TeamModel.IsReplacingTrump(model))
                    {
                        if (!RemoveTipGo.activeSelf)
                            RemoveTipGo.SetActiveEx(true);

                        if (InfoGo.activeSelf)
                            InfoGo.SetActiveEx(false);
                        return;
                    }
                    else
                    {
                        if (RemoveTipGo.activeSelf)
                            RemoveTipGo.SetActiveEx(false);
                        if (!InfoGo.activeSelf)
                            InfoGo.SetActiveEx(true);
                    }
                    break;
                case TrumpChooseFrom.PlayerElementTrump:
                    if (PlayerModel.IsReplacingTrump(model))
                    {
                        if (!RemoveTipGo.activeSelf)
                            RemoveTipGo.SetActiveEx(true);
                        if (InfoGo.activeSelf)
                            InfoGo.SetActiveEx(false);
                        return;
                    }
                    else
                    {
                        if (RemoveTipGo.activeSelf)
                            RemoveTipGo.SetActiveEx(false);
                        if (!InfoGo.activeSelf)
                            InfoGo.SetActiveEx(true);
                    }
                    break;
                case TrumpChooseFrom.PlayerMainElementTrump:
                    if (RemoveTipGo.activeSelf)
                        RemoveTipGo.SetActiveEx(false);
                    if (!InfoGo.activeSelf)
                        InfoGo.SetActiveEx(true);
                    break;
                default:
                    break;
            }
        }
        else
        {
            if (RemoveTipGo.activeSelf)
                RemoveTipGo.SetActiveEx(false);
            if (!InfoGo.activeSelf)
                InfoGo.SetActiveEx(true);
        }
        SetStars(model.star);
        SetNormalFrame(model.Config);
        // Lock is optional; when it is not assigned, only the lock icon is skipped.
        if (Lock)
            Lock.gameObject.SetActiveEx(model.is_lock);
    }

    public void SetQuestTrump(TrumpModel model)
    {
        // A null model shows only the removal tip and leaves the stars and frame as they were.
        if (model == null)
        {
            InfoGo.SetActiveEx(false);
            RemoveTipGo.SetActiveEx(true);
        }
        else
        {
            RemoveTipGo.SetActiveEx(false);
            InfoGo.SetActiveEx(true);
            SetStars(model.star);
            SetNormalFrame(model.Config);
            if (Lock)
                Lock.gameObject.SetActiveEx(model.is_lock);
        }
    }

    //展示图鉴
    public void SetConfig(TrumpConfig cfg)
    {
        // Config-only display: stars are cleared, and no lock or tag state is touched.
        SetStars(0);
        SetNormalFrame(cfg);
    }

    public void SetNormalFrame(TrumpConfig cfg)
    {
        // All art comes from the config, so config-only cells and model cells differ only in
        // stars, lock and tags.
        Icon.spriteInfo = cfg.GetIcon();
        FrameBG.spriteInfo = cfg.GetFrameBG();
        Frame.spriteInfo = cfg.GetRarityFrame();
        Element.spriteInfo = cfg.GetElementIcon();
    }

    void SetStars(int star)
    {
        for (int i = 0, max = Stars.Length; i < max; i++)
        {
            // Slot i is active while star exceeds i. For example, star 3 with five slots shows the
            // first three.
            Stars[i].SetActiveEx(star > i);
        }
    }

    public void SetFormTag(TrumpModel model)
    {
        // Hidden first, so a trump that is neither in a team nor a helper ends up untagged; team
        // membership wins over helper status.
        FormTag.gameObject.SetActiveEx(false);
        if (TeamModel.TrumpInTeam(model))
        {
            FormTag.gameObject.SetActiveEx(true);
            FormTxt.text = TextConfig.Tr(10500001);
        }
        else if (PlayerModel.IsHelperTrump(model))
        {
            FormTag.gameObject.SetActiveEx(true);
            FormTxt.text = TextConfig.Tr(10500002);
        }
    }

    public void SetExtra(string str)
    {
        // Shows caller-supplied text in the form tag slot, replacing any team or helper label.
        FormTag.gameObject.SetActiveEx(true);
        FormTxt.text = str;
    }

    public void SetHaveNeed(long needCount, long haveCount)
    {
        HaveNeed.gameObject.SetActiveEx(true);
        string str = string.Empty;
        // When need is above have, the warning format is used. For example, need 5 and have 2
        // gives 5/2 with the 2 in red.
        if (needCount > haveCount)
        {
            str = string.Format(EvoWarnFormat, needCount, haveCount);
        }
        else
        {
            str = string.Format(EvoFormat, needCount, haveCount);
        }
        HaveNeed.text = str;
    }

    public void SetModelHaveNeed(TrumpConfig cfg, long need)
    {
        SetConfig(cfg);
        long haveCount = TrumpModel.GetCount(cfg.trump_id);
        SetHaveNeed(need, haveCount);
        // When the count is short, the form tag is reused for a message, replacing any earlier tag
        // text.
        if (need > haveCount)
            SetExtra(TextConfig.Tr(10200059));
    }

    public void SetModelInBrowse(TrumpModel model, TrumpSortType sortType)
    {
        SetModel(model, sortType);
    }

    public void SetModelInSplitOrSale(TrumpModel model, TrumpSortType sortType)
    {
        SetModel(model, sortType);
        SetFormTag(model);
    }

    public void SetModel(TrumpModel model, TrumpSortType sortType, TrumpTag tag, TrumpChooseFrom _from)
    {
        // Broken and Sell add the form tag, while Trump and Helper do not. An unknown tag logs an
        // error but still sets the level text below.
        switch (tag)
        {
            case TrumpTag.Trump:
                SetModel(model, sortType, _from);
                break;
            case TrumpTag.Broken:
                SetModel(model, sortType, _from);
                SetFormTag(model);
                break;
            case TrumpTag.Sell:
                SetModel(model, sortType, _from);
                SetFormTag(model);
                break;
            case TrumpTag.Helper:
                SetModel(model, sortType, _from);
                break;
            default:
                Utils.LogError("未定义类型");
                break;
        }
        LevelGo.SetActiveEx(true);
        // The level text comes from the model according to sortType.
        Level.SetText(model.GetText(sortType));
    }

    public void SetModelInMail(TrumpConfig cfg)
    {
        SetConfig(cfg);
    }

    public void SetLottery(TrumpLottery trump)
    {
        SetConfig(trump.config);
        // The new tag shows for a new trump or for one flagged haveRole.
        bool newTag = trump.isnew || trump.haveRole;
        NewTag.SetActiveEx(newTag);

        // A trump with no role id and rarity above 1 shows a coin count, looked up by rarity in
        // the gacha role coin config. A trump with a role that is not tagged new shows the icon of
        // that role's Decompose unit instead.
        if (trump.config.role_id <= 0 && trump.config.rarity > 1)  //基础傻瓜蛋 给金币
        {
            RoleCoin.SetActiveEx(true);
            int count = ConfigModel<GameConfigConfig>.User.GachaRolecoin.GetRarity(trump.config.rarity);
            CoinCount.text = count.ToString();
        }     
        else if (!newTag && trump.config.role_id > 0)
        {
            RoleChip.gameObject.SetActiveEx(true);
            RoleChip.spriteInfo = ConfigModel<RoleConfig>.Get(trump.config.role_id).Decompose.Unit.GetIcon();
        }
    }

    public void SetTrumpEvolution(TrumpModel model, TrumpSortType sortType)
    {
        SetModel(model, sortType);
        SetFormTag(model);
    }

    public void SetModelInTeam(TrumpModel model, TrumpSortType sortType, bool isFormTag)
    {
        SetModel(model, sortType);
        SetFormTag(model);
    }

    public void SetModelInStrengthen(TrumpModel model, TrumpSortType sortType)
    {
        SetModel(model, sortType);
        bool res = TeamModel.TrumpInTeam(model);
        if (!res)
            res = PlayerModel.IsHelperTrump(model);
        SetFormTag(model);
    }

    public void SetSelectState(bool isSelected, bool isClick)
    {
        SelectedGo.SetActiveEx(isSelected);
        if (isClick)
        {
            // With isClick, the inherited ignoreBtnAudio flag is set and the cell plays its own
            // sound, one for select and another for deselect. Without isClick, only the highlight
            // changes.
            ignoreBtnAudio = true;
            if (isSelected)
                AudioPlayer.PlayUIClick("Sound/ui/button006");
            else
                AudioPlayer.PlayUIClick("Sound/ui/button012");
        }
    }
}

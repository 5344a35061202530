/*
 * Fills one icon cell's layered images and labels from an item config, a reward, or a resource
 * unit. Each setter assigns sprites to the FrameBG, Frame, Element and Icon layers and chooses
 * which layers and labels are visible. The config-based setters cache the config, and SetReward
 * clears it. SetFrame hides Count, Num and the extra description, so callers that go through
 * SetConfig set a count or need/have numbers afterwards. The need/have label shows the owned count
 * in red when it is below the needed count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemIconNew : TableViewCell
{
    public UIImage FrameBG;
    public UIImage FrameBGChip;
    public UIImage Frame;
    public UIImage Element;
    public UIImage Icon;
    public UIText Count;
    public UIText Num;
    public GameObject ExtraDesObj;
    public UIText ExtraDes;
    public UIImage SelectedGo;

    static string EvoFormat = "{0}/{1}";
    /// <summary>
    /// Same layout as EvoFormat, but the second argument, the owned count, is wrapped in a red
    /// rich-text color tag.
    /// </summary>
    static string EvoWarnFormat = "{0}/<color=#FF0000>{1}</color>";

    private ItemConfig _config;

    public void SetModel(ItemModel model)
    {
        _config = model.Config;

        // Always treated as an item, so the resource type argument has no effect here.
        SetFrame(model.Config,true,CRUnit.Type.ap);

        SetCount(model.num);
    }

    public void HideCount()
    {
        Count.gameObject.SetActiveEx(false);
    }

    public void SetCount(long count)
    {
        // Zero or negative counts hide the label; a count of 3 shows "x3".
        if (count < 1)
        {
            Count.gameObject.SetActiveEx(false);
            return;
        }

        Count.gameObject.SetActiveEx(true);
        Count.SetText("x{0}",count);
    }

    /// <summary>
    /// 设置配置信息
    /// </summary>
    /// <param name="cfg">物品配置信息</param>
    public void SetConfig(ItemConfig cfg,bool isItem = true,CRUnit.Type resType = CRUnit.Type.ap)
    {
        _config = cfg;
        SetFrame(cfg, isItem,resType);
    }

    public void SetReward(RewardModel model)
    {
        // Cleared because a reward is not described by an ItemConfig.
        _config = null;
        Icon.spriteInfo = model.GetIcon();

        // Memory rewards show only Frame, filled with the frame background sprite; trump rewards
        // show all three layers; every other type shows only FrameBG. Icon keeps its current size
        // for memory rewards.
        switch (model.type)
        {
            case RewardType.memory:
            FrameBG.gameObject.SetActiveEx(false);
                Frame.gameObject.SetActiveEx(true);
                Element.gameObject.SetActiveEx(false);
                Frame.spriteInfo = model.GetFrameBG();
                break;
            case RewardType.trump:
                Icon.SetNativeSize();
                Frame.gameObject.SetActiveEx(true);
                Element.gameObject.SetActiveEx(true);
                FrameBG.gameObject.SetActiveEx(true);
                FrameBG.spriteInfo = model.GetFrameBG();
                Frame.spriteInfo = model.GetFrame();
                Element.spriteInfo = model.GetElement();
                break;
            default:
                Icon.SetNativeSize();
                FrameBG.gameObject.SetActiveEx(true);
                Frame.gameObject.SetActiveEx(false);
                Element.gameObject.SetActiveEx(false);
                FrameBG.spriteInfo = model.GetFrameBG();
                break;
        }

        SetCount(model.num);
        // Rewards carry no need/have numbers or extra description, so both are hidden after the
        // count is set.
        Num.gameObject.SetActiveEx(false);
        ExtraDesObj.SetActiveEx(false);
    }

    /// <summary>
    /// 设置数值
    /// </summary>
    /// <param name="needCount">需要的数量</param>
    /// <param name="haveCount">拥有的数量</param>
    public void SetNum(long needCount, long haveCount)
    {
        Num.gameObject.SetActiveEx(true);

        string num = string.Empty;
        // Needing 5 with 3 owned gives "5/<color=#FF0000>3</color>"; needing 3 with 5 owned gives
        // "3/5". Equal counts use the plain format.
        if (needCount > haveCount)
        {
            num = string.Format(EvoWarnFormat, needCount, haveCount);
        }
        else
        {
            num = string.Format(EvoFormat, needCount, haveCount);
        }

        Num.text = num;
    }

    /// <summary>
    /// 隐藏数值显示
    /// </summary>
    public void HideNum()
    {
        Num.gameObject.SetActiveEx(false);
    }

    public void SetSelected(int from)
    {
        SelectedGo.gameObject.SetActiveEx(true);
    }

    public void SetExtraDes(string str)
    {
        ExtraDesObj.SetActiveEx(str != string.Empty);
        ExtraDes.text = str;
    }

    void SetFrame(ItemConfig cfg, bool isItem = true, CRUnit.Type resType = CRUnit.Type.ap)
    {
        // For non-items, Frame and the FrameBG sprite keep whatever state they had before; only
        // the icon changes.
        if (isItem) {
            Frame.gameObject.SetActiveEx(false);
            FrameBG.spriteInfo = cfg.GetFrameBG();
        }
        // Items with item_type 13 use the rarity-based chip frame instead of FrameBG. The null
        // checks let prefabs without a FrameBGChip layer still work.
        if(isItem && cfg.item_type == 13)//蓄力芯片
        {

            if (FrameBGChip != null)
            {
                FrameBGChip.gameObject.SetActiveEx(true);
                FrameBGChip.spriteInfo = GameImageTool.GetChipFramBG(cfg.rarity);
            }
            FrameBG.gameObject.SetActiveEx(false);

        }
        else
        {
            if (FrameBGChip != null) {
                FrameBGChip.gameObject.SetActiveEx(false);
            }
            FrameBG.gameObject.SetActiveEx(true);
        }
        // Items take their icon from the config; non-items take the resource icon for resType.
        Icon.spriteInfo = isItem? cfg.GetIcon():GameImageTool.GetResIcon(resType);

        // Labels are reset here so each caller decides which of them to show.
        Count.gameObject.SetActiveEx(false);
        Num.gameObject.SetActiveEx(false);
        ExtraDesObj.SetActiveEx(false);
    }

    public void SetNormalModel(ItemModel model)
    {
        SetModel(model);
    }

    public void SetRoleEvolution(CRUnit item)
    {
        // A null unit hides the whole cell instead of drawing it.
        if (item == null)
        {
            this.gameObject.SetActiveEx(false);
            return;
        }

        this.gameObject.SetActiveEx(true);
        ItemConfig cfg = ConfigModel<ItemConfig>.Get(item.id, true);
        SetRoleEvolutionCostNum(cfg, item.num);
    }

    public void SetRoleEvolutionCostNum(ItemConfig cfg, long costCount)
    {
        SetConfig(cfg);
        // The owned count comes from the current inventory and is compared with the cost in
        // SetNum.
        long haveCount = ItemModel.GetCount(cfg.item_id);
        SetNum(costCount, haveCount);
        ExtraDesObj.SetActiveEx(false);
    }

    /// <summary>
    /// 只设置数量
    /// </summary>
    /// <param name="cfg"></param>
    /// <param name="num"></param>
    public void SetModelCount(ItemConfig cfg,long num)
    {
        SetConfig(cfg);
        SetCount(num);
    }

    /// <summary>
    /// 设置名称和数量
    /// </summary>
    /// <param name="cfg"></param>
    /// <param name="costCount"></param>
    public void SetModelCostNum(ItemConfig cfg, long costCount)
    {
        SetConfig(cfg);
        long haveCount = ItemModel.GetCount(cfg.item_id);
        SetNum(costCount, haveCount);
        
        // The extra description is shown only when the cost exceeds what is owned; otherwise it
        // stays hidden, because SetConfig already hid it.
        if (costCount > haveCount)
        {
            SetExtraDes("#$115fe472$#");
        }
    }

    /// <summary>
    /// 设置配置信息
    /// </summary>
    /// <param name="cfg"></param>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public void SetModelRes(ItemConfig cfg, CRUnit.Type type, long num)
    {
        // Passing isItem false skips the config's frame and item_type checks, so the icon comes
        // from the resource type.
        SetConfig(cfg, false, type);
        SetCount(num);
    }

    public void SetCrUnit(CRUnit unit)
    {
        // The visibility of the frame layers is left as it was, so this relies on an earlier
        // setter having configured them.
        Icon.spriteInfo = unit.GetIcon();
        FrameBG.spriteInfo = unit.GetFrameBG();
        Num.gameObject.SetActiveEx(false);
        ExtraDesObj.SetActiveEx(false);
        SetCount(unit.num);
    }

    public void SetMapEventCrUnit(CRUnit unit)
    {
        Icon.spriteInfo = unit.GetIcon();
        FrameBG.spriteInfo = unit.GetFrameBG();
        Num.gameObject.SetActiveEx(false);
        ExtraDesObj.SetActiveEx(false);
        // Passing zero hides the count label.
        SetCount(0);

        // Memory units draw FrameBG above its siblings; every other type moves it behind them.
        if (unit.type == CRUnit.Type.memory)
        {
            FrameBG.transform.SetAsLastSibling();
        }
        else
        {
            FrameBG.transform.SetAsFirstSibling();
        }
    }
}

/*
 * A table cell holding two child icons, an item icon and a trump icon, built from prefabs in
 * OnCreate. Only one of them is active for the resource shown. The setters dereference the child
 * fields, so OnCreate has to run before any of them. Each setter takes a CRUnit, RewardModel,
 * CombineConfig or id and routes by resource type. Trump goes to TrumpIconNew, and item-like types
 * go to ItemIconNew, with optional extra text such as a level requirement. Click and long-touch
 * handlers are forwarded to both children.
 */
using UnityEngine;
using UnityEngine.Events;

public class ResourceIcon : TableViewCell
{
    public GameObject TrumpIconPrefab;
    public GameObject ItemIconPrefab;
    public GameObject firstMark;

    /// <summary>
    /// A static size shared by every ResourceIcon cell.
    /// </summary>
    public static Vector2 CellSize = new Vector2(150, 150);
    private TrumpIconNew _trumpIcon;
    private GameObject TrumpGo;
    private ItemIconNew _itemIcon;
    private GameObject ItemGo;
    public override void OnCreate()
    {
        base.OnCreate();
        // Children are instantiated once per cell. A repeated OnCreate reuses them and only resets
        // position, the 0.8 scale and sibling order.
        if (ItemGo == null)
        {
            ItemGo = Instantiate(ItemIconPrefab, gameObject.Rect());
        }
        RectTransform itemRectTransform = ItemGo.GetComponent<RectTransform>();
        itemRectTransform.anchoredPosition = Vector2.zero;
        itemRectTransform.localScale = Vector3.one * 0.8f;
        // Both icons are moved to first sibling so they draw behind the cell's other children,
        // such as firstMark. Because the trump icon is moved second, it ends up first and the item
        // icon second.
        itemRectTransform.SetAsFirstSibling();
        _itemIcon = ItemGo.GetComponent<ItemIconNew>();
        _itemIcon.OnCreate();

        if (TrumpGo == null)
        {
            TrumpGo = Instantiate(TrumpIconPrefab, gameObject.Rect());
        }
        RectTransform trumpRectTransform = TrumpGo.GetComponent<RectTransform>();
        trumpRectTransform.anchoredPosition = Vector2.zero;
        trumpRectTransform.localScale = Vector3.one * 0.8f;
        trumpRectTransform.SetAsFirstSibling();
        _trumpIcon = TrumpGo.GetComponent<TrumpIconNew>();
        _trumpIcon.OnCreate();
        // Routes taps and long touches on either child back to this cell's own handlers.
        ResetAction(OnCellClick, OnLongTouch);
    }

    public override void ResetAction(UnityAction click = null, UnityAction longTouched = null)
    {
        _itemIcon.ResetAction(click, longTouched);
        _trumpIcon.ResetAction(click, longTouched);
    }

   public void SetCrUnit(CRUnit unit, bool showItemNum = true,bool isFirst = false)
    {
        // firstMark is optional, so the check uses Unity's null test before toggling it.
        if (firstMark)
        {
            firstMark.SetActiveEx(isFirst);
        }
        switch (unit.type)
        {
            case CRUnit.Type.ap:
            case CRUnit.Type.gold:
            case CRUnit.Type.faith:
            case CRUnit.Type.faith_free:
            case CRUnit.Type.soul:
            case CRUnit.Type.item:
            case CRUnit.Type.memory:
            case CRUnit.Type.skin:
            case CRUnit.Type.exp:
            case CRUnit.Type.role_exp:
            case CRUnit.Type.item_cr:
            case CRUnit.Type.friendly:
            case CRUnit.Type.rolecoin:
                {
                    TrumpGo.SetActiveEx(false);
                    ItemGo.SetActiveEx(true);
                    // With showItemNum false the item icon uses its map-event display instead of
                    // the normal count display.
                    if (showItemNum)
                        _itemIcon.SetCrUnit(unit);
                    else
                        _itemIcon.SetMapEventCrUnit(unit);
                }
                break;
            // Role and unknown types only log an error and do not touch the children, so the cell
            // keeps its previous contents.
            case CRUnit.Type.role:
                {
                    Utils.LogError("角色奖励未定义");
                }
                break;
            case CRUnit.Type.trump:
                {
                    ItemGo.SetActiveEx(false);
                    TrumpGo.SetActiveEx(true);
                    _trumpIcon.SetNormalFrame(ConfigModel<TrumpConfig>.Get(unit.id));
                }
                break;
            default:
                {
                    Utils.LogError("未定义类型：" + unit.type);
                }
                break;
        }
    }

    public void SetReward(RewardModel unit)
    {
        // Same routing as SetCrUnit for RewardModel. Here mat counts as an item-like type, while
        // faith_free and item_cr are not listed and fall to the default error.
        switch (unit.type)
        {
            case RewardType.ap:
            case RewardType.gold:
            case RewardType.faith:
            case RewardType.soul:
            case RewardType.item:
            case RewardType.mat:
            case RewardType.memory:
            case RewardType.skin:
            case RewardType.exp:
            case RewardType.role_exp:
            case RewardType.friendly:
            case RewardType.rolecoin:
                {
                    TrumpGo.SetActiveEx(false);
                    ItemGo.SetActiveEx(true);
                    _itemIcon.SetReward(unit);
                }
                break;
            case RewardType.role:
                {
                    Utils.LogError("角色奖励未定义");
                }
                break;
            case RewardType.trump:
                {
                    ItemGo.SetActiveEx(false);
                    TrumpGo.SetActiveEx(true);
                    _trumpIcon.SetNormalFrame(ConfigModel<TrumpConfig>.Get(unit.id));
                }
                break;
            default:
                {
                    Utils.LogError("未定义类型：" + unit.type);
                }
                break;
        }
    }

    public void SetResourceInMerge(CombineConfig config) 
    {
        // The type is matched by its enum name: only "trump" and "item" are handled, and other
        // types leave the cell unchanged.
        var type = config.Reward.Unit.type.ToString();
        var id = config.Reward.Unit.id;
        if (type == "trump")
        {
            SetTrumpIcon(id);
            if (!config.openState)
            {
                // When the recipe is locked, the extra line is text 10000005, a space, then
                // build_lv. For example, build_lv 3 gives that text followed by " 3".
                var extraStr = TextConfig.Tr(10000005) + " " + config.build_lv;
                _trumpIcon.SetExtra(extraStr);
            }
            else
            {
                _trumpIcon.FormTag.SetActiveEx(false);
                _trumpIcon.FormTxt.text = string.Empty;
            }
        }
        else if (type == "item")
        {
            SetItemIcon(id);
            if (!config.openState)
            {
                var extraStr = TextConfig.Tr(10000005) + " " + config.build_lv;
                _itemIcon.SetExtraDes(extraStr);
            }
            else
            {
                _trumpIcon.FormTag.SetActiveEx(false);
                _trumpIcon.FormTxt.text = string.Empty;
            }
            // Merge results are shown without a count.
            _itemIcon.HideCount();
        }
    }

    /// <summary>
    /// Shows any non-trump type through an ItemConfig lookup by id. It sets the count from unit.num
    /// and resets the scale to 1, replacing the 0.8 set in OnCreate.
    /// </summary>
    public void SetCRUnit(CRUnit unit)
    {
        var str = string.Empty;
        if (unit.type == CRUnit.Type.trump)
        {
            SetTrumpExtra(unit.id, str);
            _trumpIcon.transform.localScale = Vector3.one;
        }
        else
        {
            SetItemExtra(unit.id, str);
            _itemIcon.SetCount(unit.num);
            _itemIcon.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    ///设置资源icon中是否显示剧情任务需求等级
    /// </summary>
    public void SetResourceInAutoQuest(CRUnit unit, RoleModel selectRole) 
    {
        var str = string.Empty;
        // An autoquest of 0 means no requirement. Otherwise the requirement text shows when no
        // role is selected or the role's questAbility is below it. For example, autoquest 5 shows
        // for questAbility 3 but not for 5.
        if (unit.autoquest != 0)
        {
            if (selectRole == null || unit.autoquest > selectRole.questAbility)
            {
                str = TextConfig.Tr(11600010, unit.autoquest);
            }
        }
        if (unit.type == CRUnit.Type.trump)
        {
            SetTrumpExtra(unit.id, str);
        }
        else if (unit.type == CRUnit.Type.item)
        {
            SetItemExtra(unit.id, str);
        }
        else
        {
            // Types other than trump and item are drawn as a resource icon with count 0.
            SetResExtra(unit.type, 0, 1, str);
        }
    }

    public void SetResourceHaveNeed(CRUnit reward, long count)
    {
        // Chooses the trump or item path by the enum's name, so every non-trump type is treated as
        // an item.
        if (reward.type.ToString() == "trump")
        {
            SetTrumpHaveNeed(reward, count);
        }
        else
        {
            SetItemHaveNeed(reward, count);
        }
    }

    /************************関数********************************/
    public void SetTrumpIcon(int trump_id)
    {
        ItemGo.SetActiveEx(false);
        TrumpGo.SetActiveEx(true);

        // The trump icon is put back at the cell's centre before its config is applied.
        _trumpIcon.Rect().localPosition = Vector3.zero;
        var trumpConfig = ConfigModel<TrumpConfig>.Get(trump_id);
        _trumpIcon.SetConfig(trumpConfig);
    }
    public void SetTrumpExtra(int trump_id,string str) 
    {
        SetTrumpIcon(trump_id);
        // An empty string skips SetExtra, leaving any extra text the trump icon already had.
        if (str != string.Empty)
        {
            _trumpIcon.GetComponent<TrumpIconNew>().SetExtra(str);
        }
    }
    public void SetTrumpHaveNeed(CRUnit reward,long count) 
    {
        var trumpConfig = ConfigModel<TrumpConfig>.Get(reward.id);
        // The total shown is the per-unit amount times count. For example, 2 per unit with count 5
        // gives 10.
        var temp = reward.num * count;
        _trumpIcon.GetComponent<TrumpIconNew>().SetModelHaveNeed(trumpConfig, temp);
    }

    public void SetItemIcon(int item_id,int num = 0,float scale = 1f)
    {
        ItemGo.SetActiveEx(true);
        TrumpGo.SetActiveEx(false);

        _itemIcon.Rect().localPosition = Vector3.zero;
        var itemConfig = ConfigModel<ItemConfig>.Get(item_id);
        _itemIcon.SetModelCount(itemConfig, num);
    }

    public void SetItemExtra(int item_id,string str) 
    {
        SetItemIcon(item_id);
        // Unlike the trump path, the extra text is always set, even when empty.
        _itemIcon.SetExtraDes(str);
    }

    public void SetItemHaveNeed(CRUnit reward, long count) 
    {
        var itemConfig = ConfigModel<ItemConfig>.Get(reward.id);
        var temp = reward.num * count;
        _itemIcon.SetModelCostNum(itemConfig, temp);
    }

    public void SetResIcon(CRUnit.Type type, int num = 0, float scale = 1f) 
    {
        if (_itemIcon != null) _itemIcon.gameObject.SetActiveEx(true);
        if (_trumpIcon != null) _trumpIcon.gameObject.SetActiveEx(false);
        _itemIcon.rectTransform.anchoredPosition = Vector2.zero;
        // The item child is drawn by resource type alone, with no config.
        _itemIcon.SetModelRes(null, type, num);
    }

    public void SetResExtra(CRUnit.Type type, int num = 0, float scale = 1,string txt = "")
    {
        SetResIcon(type, num, scale);
        if (txt != string.Empty)
        {
            _itemIcon.SetExtraDes(txt);
        }
    }
}

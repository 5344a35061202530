/*
 * Shows one exchange row: the reward icon and amount, the cost item's icon, name and amount, and
 * one of three buttons. The button is chosen from the model's flag and from whether the cost can
 * be paid once. The exchange button sends the row id to StoreRequest.BusinessExchanged, and
 * tapping or holding the cost icon opens that item's info view.
 */
using UnityEngine;
using UnityEngine.UI;

public class BusinessCell : TableViewCell
{
    public ItemIconNew CostIcon;
    public UIText CostName;
    public UIText CostCount;
    public UIImage RewardIcon;
    public UIText RewardCount;

    public GameObject[] Btns;

    BusinessModel _model;

    // Use this for initialization
    void Start()
    {

    }

    public void SetModel(BusinessModel model)
    {
        _model = model;
        ItemConfig _config = model.reward.Unit.GetItemConfig();
        RewardIcon.spriteInfo = _config.GetIcon();
        RewardCount.text = "X" + model.reward.Unit.num;
        _config = model.cost.Unit.GetItemConfig();
        CostIcon.SetConfig(_config, true, CRUnit.Type.ap);
        CostName.text = _config.item_name;
        CostCount.text = "X" + model.cost.Unit.num;
        // Btns needs at least three entries, and exactly one is shown: index 2 when flag is 1,
        // otherwise index 0 if the cost is affordable once, else index 1.
        if (model.flag == 1)
        {
            Btns[2].SetActiveEx(true);
            Btns[1].SetActiveEx(false);
            Btns[0].SetActiveEx(false);
        }
        else if (model.cost.HaveEnough(1))
        {
            Btns[0].SetActiveEx(true);
            Btns[1].SetActiveEx(false);
            Btns[2].SetActiveEx(false);
        }
        else
        {
            Btns[0].SetActiveEx(false);
            Btns[1].SetActiveEx(true);
            Btns[2].SetActiveEx(false);
        }
    }

    public void OnChangeClick()
    {
        StoreRequest.BusinessExchanged(_model.id);
    }
    public void OnLongTouchItemIconNew()
    {
        _model.cost.Unit.GetItemConfig().OpenInfoView();
    }

    public void OnClickItemIconNew()
    {
        _model.cost.Unit.GetItemConfig().OpenInfoView();
    }
}

/*
 * Dialog that shows an item's icon, name, description and count, filled by one of four SetInfo
 * overloads. Each overload writes the same fields but takes the count from a different source.
 * Opening plays a short scale pop on AniTrans.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 道具查看页面
/// </summary>
public class CommonPropInfoView : ViewController
{
    public UIImage Frame;
    public UIImage Icon;
    public UIText Name;
    public UIText Count;
    public UIText EffectText;
    public UIText DesText;
    /// <summary>
    /// 按钮点击效果Text
    /// </summary>
    public UIText ConfirmText;
    public GameObject Confirm;
    public Transform AniTrans;
    private ItemModel _model;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    /// <summary>
    /// 设置通用信息
    /// </summary>
    /// <param name="item">物品</param>
    public void SetInfo(ItemModel item)
    {
        // Only this overload stores _model; the other overloads leave it as it was.
        _model = item;
        DesText.text = item.Config.description;
        Icon.spriteInfo = item.Config.GetIcon();
        Icon.SetNativeSize();
        Name.text = item.Config.item_name;
        // Here the count is the model's own num, whereas the config overload looks the count up
        // through ItemModel.GetCount by item_id.
        Count.text = _model.num.ToString();
        SetUse(item.Config.use > 0);
    }
    /// <summary>
    /// 设置通用信息
    /// </summary>
    /// <param name="config">物品配置</param>
    public void SetInfo(ItemConfig config)
    {
        DesText.text = config.description;
        Icon.spriteInfo = config.GetIcon();
        Icon.SetNativeSize();
        Name.text = config.item_name;
        Count.SetText(ItemModel.GetCount(config.item_id));
        SetUse(config.use > 0);
    }

    public void SetInfo(CRUnit unit)
    {
        DesText.text = unit.GetDescribe();
        Icon.spriteInfo = unit.GetIcon();
        Icon.SetNativeSize();
        Name.text = unit.GetName();
        // For units and rewards, the shown count is GetMax(), not an owned amount.
        Count.SetText(unit.GetMax().ToString());
        SetUse(true);
    }

    public void SetInfo(RewardModel unit)
    {
        DesText.text = unit.GetDescribe();
        Icon.spriteInfo = unit.GetIcon();
        Icon.SetNativeSize();
        Name.text = unit.GetName();
        Count.SetText(unit.GetMax().ToString());
        SetUse(true);
    }

    private void SetUse(bool used)
    {
        ConfirmText.text = "#$47ed5a$#";
    }

    public void OnViewOpenBegan()
    {
        // Scales to 1.1 over 0.1s and, on completion, back to 1 over 0.08s, giving a quick
        // overshoot pop.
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

/*
 * A pooled list cell that records its row index and owning controller, and routes click and
 * long-touch events. Each event goes first to a callback set by ResetAction. Without one, it goes
 * to the controller's View as ITableViewDataSource. With no controller, it goes to a
 * SendMessageUpwards method named after the event and the cell's runtime type.
 */
using UnityEngine;
/// <summary>
/// 使用方法： 建立一个Prefab，如果点击单元格直接跳到界面，则建立BYXViewController子类，并且建立一个点击函数和界面名称相同，
/// 如果没有界面直接做逻辑，则需要使用OnClickTableViewCell这个函数。具体可以看代码
/// </summary>
public class TableViewCell : MonoBehaviour
{
    [HideInInspector]
    public RectTransform rectTransform;
    /// <summary>
    /// TableViewController.GetCell sets this each time the cell is bound to a row.
    /// </summary>
    public int Index;
    [HideInInspector]
    public TableViewController tableViewController;
    private UnityEngine.Events.UnityAction clickAction;
    private UnityEngine.Events.UnityAction lonTouchedAction;
    [HideInInspector]
    public bool ignoreBtnAudio = false;
    public virtual void OnCreate()
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
    }
    public virtual void ResetAction(UnityEngine.Events.UnityAction click = null, UnityEngine.Events.UnityAction longTouched = null)
    {
        // Passing nothing clears both callbacks, so events go back to the controller or the
        // message route.
        clickAction = click;
        lonTouchedAction = longTouched;
    }
    public void Resize(float w, float h)
    {
        rectTransform.sizeDelta = new Vector2(w, h);
    }
    public virtual void OnCellClick()
    {
        if (clickAction != null)
        {
            clickAction();
            return;
        }
        if(tableViewController != null)
        {
            (tableViewController.View as ITableViewDataSource).OnCellClick(tableViewController, this);
        }
        else
        {
            // Example: a subclass named ShopCell sends "OnClickShopCell", and no receiver is
            // required.
            SendMessageUpwards("OnClick" + GetType(), this, SendMessageOptions.DontRequireReceiver);
        }
        
    }
    public virtual void OnLongTouch()
    {
        if (lonTouchedAction != null)
        {
            lonTouchedAction();
            return;
        }
        if (tableViewController != null)
        {
            (tableViewController.View as ITableViewDataSource).OnCellLongTouch(tableViewController, this);
        }
        else
        {
            SendMessageUpwards("OnLongTouch" + GetType(), this, SendMessageOptions.DontRequireReceiver);
        }
       
    }
}

/*
 * RedDotTip ties a UI badge to one RedDotMold key. Awake registers OnValueChanged with
 * RedDotDataModel, and OnDestroy removes it. On each change, Reload shows or hides RedNode, sets
 * the badge text, and fires OnChange with the visibility and InvertOnChange with its opposite.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RedDotTip : MonoBehaviour
{
    public RedDotMold RedDot;//红点类型
    public GameObject RedNode;//节点
    public UIText VELDEBEXText;


    //处理回调事件作用
    [Space]
    public RedDotChange OnChange = new RedDotChange();
    public RedDotChange InvertOnChange = new RedDotChange();
    [Serializable]
    public class RedDotChange : UnityEvent<bool> { }

    void Awake()
    {
        // With None, nothing is registered, and OnDestroy likewise skips removal, so the pair
        // stays matched.
        if (RedDot == RedDotMold.None)
            return;
        //注册红点监听
        ModelMgr.GetInstance().GetModel<RedDotDataModel>().RegisterObserver(RedDot, OnValueChanged);
    }

    void OnDestroy()
    {
        if (RedDot == RedDotMold.None)
            return;

        //取消红点监听
        ModelMgr.GetInstance().GetModel<RedDotDataModel>().RemoveObserver(RedDot, OnValueChanged);
    }


    #region 事件管理
    /// <summary>
    /// 数据变化回调
    /// </summary>
    private void OnValueChanged(RedDotMold key, int oldValue, int newValue)
    {
        switch (key)
        {
            case RedDotMold.Story:
            case RedDotMold.Mail:
                Reload(newValue > 0, newValue);
                break;
            case RedDotMold.Trump:
                // Trump ignores newValue. It shows when the owned count reaches
                // PlayerModel.trump_max, and 999 makes the text "!".
                Reload(UserModel<TrumpModel, TrumpConfig>.Count() >= PlayerModel.trump_max, 999);
                break;
            default:
                // No count is passed, so the default 999 shows "!".
                Reload(newValue > 0);
                break;
        }
    }

    #endregion

    #region 内部方法
    public void Reload(bool value, int num = 999)
    {
        // If either reference is missing, nothing happens, including the two events.
        if (RedNode == null || VELDEBEXText == null)
        {
            return;
        }
        RedNode.SetActiveEx(value);
        // 999 is the marker for "!". For example, Mail with newValue 3 shows "3", but a real count
        // of 999 would also show "!".
        if (num == 999)
        {
            VELDEBEXText.SetText("!");
        }
        else
        {
            VELDEBEXText.SetText(num);
        }
        OnChange.Invoke(value);
        InvertOnChange.Invoke(!value);
    }
    #endregion

}

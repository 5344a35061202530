/*
 * Shows one memory full-screen and pages through the other memories in its group. SetModel must
 * run before RefreshUI: it sets the model, the current config, the group list and the position,
 * and it builds one page dot per group entry. The arrows and horizontal swipes step through the
 * group with wrap-around. OnUnlock either asks to pay the cost or just closes, depending on
 * unlock_type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class MemoryFullView : ViewController
{
    public UIImage FgIcon;
    public GameObject LockGo;
    public PagePointTip PageTip;
    public RectTransform PageTipPar;
    public UIText tipText;
    public UIText btnText;
    public VELDEBEXButton VELDEBEXLeftButton;
    public VELDEBEXButton VELDEBEXRightButton;
    public VELDEBEXButton MemoryIconBtn;
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }
    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }
    private int index;
    private MemoryModel m_model;
    private MemoryConfig m_config;
    private List<MemoryConfig> list;
    private List<PagePointTip> m_PageTips = new List<PagePointTip>();
    public override string ViewNameStr
    {
        get
        {
            return "#$1c534e8d$#";
        }
    }


    /// <summary>
    /// Redraws the image, the lock overlay and its texts, and the page dots. It depends on m_model,
    /// m_config, list and m_PageTips set up in SetModel.
    /// </summary>
    public override void RefreshUI()
    {
        base.RefreshUI();
        FgIcon.spriteInfo = m_config.GetFGIcon();

        // A config counts as locked when the model doesn't contain it.
        LockGo.SetActiveEx(!m_model.Contains(m_config));
        if (LockGo.activeSelf)
        {
            CRUnit unit = m_config.Cost.Unit;
            // Unlock type 1 shows a cost text with the unit's amount and name, and every other
            // type shows a fixed text.
            tipText.text = m_config.unlock_type == 1 ? TextConfig.Tr(10600001, unit.num, unit.GetName()) : TextConfig.Tr(10600002);
            btnText.text = m_config.unlock_type == 1 ? TextConfig.Tr(10600003) : TextConfig.Tr(10600004);
        }
        for (int i = 0, imax = list.Count; i < imax; i++)
        {
            m_PageTips[i].SetSelected(i == index);
        }
    }

    public void SetModel(MemoryModel model)
    {
        m_model = model;
        m_config = model.Config;
        list = MemoryConfig.GetMemoryGroup(m_config.main_id);
        // Stays -1 when the current memory isn't found in its group.
        index = -1;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].memory_id == m_config.memory_id)
            {
                index = i;
                break;
            }
        }
        var par = PageTip.gameObject;
        int count = list.Count;
        // Centres the dots 20 units apart at y = -375. With three entries x starts at -20, so the
        // dots sit at -20, 0 and 20.
        float x = -20 * (count - 1) * 0.5f;
        for (var i = 0; i < count; i++)
        {
            var go = GameObject.Instantiate<GameObject>(par, PageTipPar);
            go.SetActiveEx(true);
            RectTransform tex = go.GetComponent<RectTransform>();
            tex.anchoredPosition = new Vector2(x, -375);
            m_PageTips.Add(go.GetComponent<PagePointTip>());
            x += 20;
        }

        // With a single entry there is nothing to page to, so both arrows are hidden.
        VELDEBEXLeftButton.SetActiveEx(count > 1);
        VELDEBEXRightButton.SetActiveEx(count > 1);
    }
    public void SetNext()
    {
        // Wraps past the end, so with three entries index 2 goes to 0.
        index++;
        if (index >= list.Count)
        {
            index = 0;
        }
        m_config = list[index];
        RefreshUI();
    }
    public void SetLast()
    {
        // Wraps below the start, so index 0 goes to the last entry.
        index--;
        if (index < 0)
        {
            index = list.Count - 1;
        }
        m_config = list[index];
        RefreshUI();
    }
    public void OnUnlock()
    {
        // Only unlock type 1 is paid for; other types just close the view.
        if (m_config.unlock_type == 1)
        {
            CRUnit unit = m_config.Cost.Unit;
            // When the cost is above what GetMax reports, a message is shown instead of the
            // payment dialog.
            if (unit.num > unit.GetMax())
            {
                TextChangedView.AddChangedAndShow(TextConfig.Tr(10200049, unit.GetName()));
            }
            else
            {
                AlertHelper.OpenUsedCost(
                    TextConfig.Tr(10101018, unit.GetName()),
                    TextConfig.Tr(10102003, unit.GetName()),
                    m_config.Cost, () =>
                    {
                        // Reads m_config when the player confirms, so it unlocks whichever memory
                        // is shown at that moment.
                        MemoryRequest.UnlockMemory(m_config.memory_id);
                    }, null);
            }
        }
        else
        {
            OnCloseClick();
        }
    }

    void __Memory_ActiveMemory()
    {
        RefreshUI();
    }

    private Vector3 mStartTouchPos;
    public void OnBeginDrag(PointerEventData eventData)
    {
        mStartTouchPos = eventData.position;
    }
    public void OnDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// A swipe right moves to the next memory and a swipe left to the previous one. A swipe with no
    /// horizontal change does nothing.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.position.x > mStartTouchPos.x)
        {
            SetNext();
        }
        else if (eventData.position.x < mStartTouchPos.x)
        {
            SetLast();
        }
    }
}

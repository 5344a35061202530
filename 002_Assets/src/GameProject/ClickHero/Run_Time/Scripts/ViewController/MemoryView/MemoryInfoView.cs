/*
 * A dialog that shows one memory's art, name, description and owner. It can page through a list of
 * memories. SetModel stores the model and the list, finds the model's index in the list and
 * redraws. SetNext and SetLast step that index with wrap-around and redraw.
 */
using System.Collections.Generic;
using UnityEngine;

// 回忆详情
public class MemoryInfoView : ViewController
{
    public UIImage FgIcon;
    public UIText NameText;
    public UIText DescText;
    public UIText RoleText;
    public VELDEBEXButton VELDEBEXLeftButton;
    public VELDEBEXButton VELDEBEXRightButton;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    private MemoryModel m_model;
    private List<MemoryModel> m_list;
    private int index;

    public override void RefreshUI()
    {
        base.RefreshUI();
        // Before SetModel has been called there is nothing to draw.
        if (m_model == null)
            return;
        MemoryConfig config = m_model.Config;
        FgIcon.spriteInfo = config.GetFGIcon();
        NameText.text = config.name;
        DescText.text = config.description;
        var role = m_model.Role;
        // A memory with no owning role shows an empty owner text.
        RoleText.text = role != null ? role.GetNickName() : string.Empty;
        // The arrows appear only when the list has two or more entries.
        bool paging = m_list != null && m_list.Count > 1;
        VELDEBEXLeftButton.SetActiveEx(paging);
        VELDEBEXRightButton.SetActiveEx(paging);
    }

    public void SetModel(MemoryModel model)
    {
        SetModel(model, null);
    }

    public void SetModel(MemoryModel model, List<MemoryModel> list)
    {
        m_model = model;
        m_list = list;
        // The index is -1 when no list is given or the model is not in it.
        index = list != null ? list.IndexOf(model) : -1;
        RefreshUI();
    }

    public void SetNext()
    {
        if (m_list == null || m_list.Count == 0)
            return;
        // With 3 entries, index 2 wraps to 0, and index -1 moves to 0.
        index = (index + 1) % m_list.Count;
        m_model = m_list[index];
        RefreshUI();
    }

    public void SetLast()
    {
        if (m_list == null || m_list.Count == 0)
            return;
        // With 3 entries, index 0 wraps to 2, and index -1 gives (-2 + 3) % 3 = 1.
        index = (index - 1 + m_list.Count) % m_list.Count;
        m_model = m_list[index];
        RefreshUI();
    }
}

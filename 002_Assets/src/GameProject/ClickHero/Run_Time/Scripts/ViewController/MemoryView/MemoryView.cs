/*
 * Lists memories in a grid, in one of two modes that Awake reads from MemoryDataModel. In the
 * browse mode the full list is sorted and a tap opens details. In the role mode the role's
 * memories are listed with the current one moved first, and a tap assigns a memory, asking first
 * if another role already uses it. Sort choices are loaded from LocalData and passed to the data
 * model on confirm. On destroy the mode goes back to None.
 */
using System.Collections.Generic;
using UnityEngine;

public class MemoryView : ViewController, ITableViewDataSource
{
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.NeedCommonView; }
    }
    public override AidViewType MyAidType
    {
        get { return AidViewType.TopLeft; }
    }
    public override string ViewNameStr
    {
        get
        {
            return "#$315930$#";
        }
    }
    public UIText MemoryCount;
    public UIText SortText;
    public TableViewController Grid;
    List<MemoryModel> m_Models;
    MemoryViewType m_ViewType;
    int m_Increase;
    MemorySortType m_SortType;
    MemoryModel replacedModel;

    private MemoryDataModel mMemoryDataModel;

    protected override void Awake()
    {
        base.Awake();
        mMemoryDataModel = ModelMgr.GetInstance().GetModel<MemoryDataModel>();
        m_ViewType = mMemoryDataModel.GetViewType();
        // Only the role mode has a model to highlight and move first; browse mode leaves this
        // null.
        replacedModel = MemoryViewType.None != m_ViewType ? mMemoryDataModel.CurrentSelectedModel : null;
        m_SortType = (MemorySortType)LocalData.GetInt(LocalDataType.MemorySortType);
        // Defaults to -1. A value above 0 maps to up/down index 0 in the sort text and sort
        // dialog, and any other value maps to 1.
        m_Increase = LocalData.GetInt(LocalDataType.MemoryIncrease, -1);
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        ResetData();
        Grid.Reload();
        // Shows the number of listed memories against the total group count, for example "5/20".
        MemoryCount.text = string.Format("{0}/{1}", m_Models.Count, MemoryConfig.GetMemoryGroupsCount);
        SortText.text = SortstringConfig.GetString(SortType.MemorySortType, (int)m_SortType) + SortstringConfig.GetString(SortType.UpDown, m_Increase > 0 ? 0 : 1);
    }

    private void ResetData()
    {
        switch (m_ViewType)
        {
            case MemoryViewType.None:
                m_Models = MemoryModel.List(false);
                mMemoryDataModel.Sort(m_Models);
                break;
            case MemoryViewType.RoleMemory:
                m_Models = mMemoryDataModel.GetRoleMemories();
                ReplaceOrder();
                break;
        }
    }

    /// <summary>
    /// Moves replacedModel to the front and shifts the entries before it right by one, so [A, B, C]
    /// with C selected becomes [C, A, B]. At index 0 or not found (-1) the list is unchanged.
    /// </summary>
    private void ReplaceOrder()
    {
        int index = m_Models.IndexOf(replacedModel);
        if (index > 0)
        {
            for (int i = index; i > 0; --i)
            {
                m_Models[i] = m_Models[i - 1];
            }
            m_Models[0] = replacedModel;
        }
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return MemoryIcon.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return m_Models.Count;
    }

    /// <summary>
    /// The cell whose model is replacedModel is drawn as the current choice.
    /// </summary>
    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        MemoryModel model = m_Models[cell.Index];
        (cell as MemoryIcon).SetMemory(model.Config, model == replacedModel);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        switch (m_ViewType)
        {
            case MemoryViewType.None:
                Navigation.OpenViewAsync<MemoryInfoView>(true, ret =>
                {
                    (ret as MemoryInfoView).SetModel(m_Models[cell.Index], m_Models);
                });
                break;
            case MemoryViewType.RoleMemory:
                // The table plays the click sound itself, so the cell is told to skip its own
                // button audio.
                cell.ignoreBtnAudio = true;
                table.PlayAudio(0);
                MemoryModel m1 = m_Models[cell.Index];
                // Only a memory held by a different role needs confirmation. An unowned memory, or
                // one already on the selected role, is assigned at once.
                if (m1.Role != null && m1.Role != mMemoryDataModel.SelectedRole)
                {
                    string oldRoleName = m1.Role.GetNickName();
                    string roleName = mMemoryDataModel.SelectedRole.GetNickName();
                    AlertHelper.Ask(TextConfig.Tr(11900015, oldRoleName, roleName), () =>
                    {
                        mMemoryDataModel.SetRoleMemory(m_Models[cell.Index]);
                    });
                }
                else
                {
                    mMemoryDataModel.SetRoleMemory(m_Models[cell.Index]);
                }
                break;
        }
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        Navigation.OpenViewAsync<MemoryInfoView>(true, ret =>
        {
            (ret as MemoryInfoView).SetModel(m_Models[cell.Index], m_Models);
        });
    }

    public void Sort()
    {
        // Converts m_Increase into the dialog's flag: 1 becomes 0, and -1 becomes 1.
        int down = m_Increase > 0 ? 0 : 1;
        Navigation.OpenViewAsync<SortView>(false, ret =>
        {
            (ret as SortView).SetViewInfo(SortType.MemorySortType, (int)m_SortType, down, SortConfirm);
        });
    }

    public void SortConfirm(int sortType, int down)
    {
        m_SortType = (MemorySortType)sortType;
        // Reverses the mapping in Sort: a down flag above 0 stores -1, otherwise 1.
        m_Increase = down > 0 ? -1 : 1;
        mMemoryDataModel.SetSortType(m_SortType, m_Increase);
    }

    protected override void OnDestroy()
    {
        // Resets the mode so the next opening defaults to browsing unless a caller sets it again.
        mMemoryDataModel.SetViewType(MemoryViewType.None);
        base.OnDestroy();
    }
    public override void OnCloseClick()
    {
        base.OnCloseClick();
    }
    /// <summary>
    /// Closes the view once a memory has been assigned.
    /// </summary>
    void __Memory_SetMemory()
    {
        OnCloseClick();
    }
}

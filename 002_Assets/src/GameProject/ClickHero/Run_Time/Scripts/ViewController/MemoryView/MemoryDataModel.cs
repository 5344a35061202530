/*
 * Holds state for the memory screens. It keeps the list or equip mode, the sort key and direction
 * (also written to LocalData), and the role and slot that a memory is being picked for.
 * SetSelectingModel must run before GetRoleMemories or SetRoleMemory, because both use
 * SelectedRole. SetRoleMemory posts the choice, and when the request succeeds it moves the memory
 * between roles locally and closes MemoryView.
 */
using System.Collections.Generic;

// 回忆界面的数据：排序方式、正在为哪个角色选择回忆
public class MemoryDataModel : BaseDataModel
{
    private MemoryViewType m_ViewType = MemoryViewType.None;
    private MemorySortType m_SortType = MemorySortType.Rarity;
    /// <summary>
    /// Every comparison result is multiplied by this value. With the default -1, rarity 5 sorts
    /// before rarity 3, because 3 compared with 5 gives -1, and -1 times -1 gives 1.
    /// </summary>
    private int m_Increase = -1;

    public MemoryModel CurrentSelectedModel { get; private set; }
    public RoleModel SelectedRole { get; private set; }
    public int SelectedIndex { get; private set; }

    public MemoryViewType GetViewType()
    {
        return m_ViewType;
    }

    public void SetViewType(MemoryViewType type)
    {
        m_ViewType = type;
    }

    public void SetSortType(MemorySortType sortType, int increase)
    {
        m_SortType = sortType;
        m_Increase = increase;
        // The sort key is stored as its int value under the MemorySortType key, and the direction
        // under MemoryIncrease.
        LocalData.SetInt(LocalDataType.MemorySortType, (int)sortType);
        LocalData.SetInt(LocalDataType.MemoryIncrease, increase);
    }

    // 为角色的某个位置选择回忆
    public void SetSelectingModel(MemoryModel model, RoleModel role, int index)
    {
        // The model can be the memory already in that slot, or null for an empty slot. Setting the
        // selection also switches the mode to RoleMemory.
        CurrentSelectedModel = model;
        SelectedRole = role;
        SelectedIndex = index;
        m_ViewType = MemoryViewType.RoleMemory;
    }

    public void Sort(List<MemoryModel> models)
    {
        models.Sort((a, b) =>
        {
            int ret;
            switch (m_SortType)
            {
                case MemorySortType.Element:
                    ret = a.Config.element.CompareTo(b.Config.element);
                    break;
                case MemorySortType.GetTime:
                    // Sorting by GetTime compares config_id, the same key that is used as the
                    // tie-breaker.
                    ret = a.config_id.CompareTo(b.config_id);
                    break;
                default:
                    ret = a.Config.rarity.CompareTo(b.Config.rarity);
                    break;
            }
            if (ret == 0)
            {
                // Equal primary keys fall back to config_id, so the order is fixed. The
                // multiplication below reverses this tie-break too.
                ret = a.config_id.CompareTo(b.config_id);
            }
            return ret * m_Increase;
        });
    }

    // 选中角色可装备的回忆
    public List<MemoryModel> GetRoleMemories()
    {
        // Only memories whose main_id is in the selected role's list are kept, and the result is
        // then sorted with the current settings.
        List<int> mainIds = MemoryConfig.GetRoleMemories(SelectedRole.config_id);
        List<MemoryModel> ret = new List<MemoryModel>();
        foreach (var model in MemoryModel.List(false))
        {
            if (mainIds.Contains(model.Config.main_id))
            {
                ret.Add(model);
            }
        }
        Sort(ret);
        return ret;
    }

    // 给选中角色装备回忆
    public void SetRoleMemory(MemoryModel model)
    {
        PostData data = new PostData();
        data["role_id"] = SelectedRole.id;
        data["memory_id"] = model.id;
        data["slot"] = SelectedIndex.ToString();
        Request.Post("Memory/SetMemory", data, ret =>
        {
            // The old owner is read before role_id and slot are overwritten below. Every slot of
            // that role that holds this model is then emptied.
            var oldRole = model.Role;
            if (oldRole != null)
            {
                for (int i = 0; i < oldRole.memorys.Length; i++)
                {
                    if (oldRole.memorys[i] == model)
                    {
                        oldRole.memorys[i] = null;
                    }
                }
            }
            // The memory that was in the target slot gets role_id 0, unless it is the same model
            // being equipped again.
            if (CurrentSelectedModel != null && CurrentSelectedModel != model)
            {
                CurrentSelectedModel.role_id = 0;
            }
            model.role_id = SelectedRole.config_id;
            model.slot = SelectedIndex;
            // SelectedIndex must be a valid index into the role's memorys array.
            SelectedRole.memorys[SelectedIndex] = model;
            CurrentSelectedModel = model;
            // MemoryView closes only after the local data has been updated.
            ViewController.Navigation.CloseView<MemoryView>();
        });
    }
}

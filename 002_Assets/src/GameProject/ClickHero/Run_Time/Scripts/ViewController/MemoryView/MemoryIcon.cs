/*
 * A cell that shows a memory in one of three states: filled from a MemoryConfig, empty when the
 * config is null, or locked. SetMemory draws the filled or empty state and can mark the cell as
 * selected. SetRoleMemory reuses SetMemory for a role's slot and then switches to the locked look
 * when the slot is not opened.
 */
using UnityEngine;

/// <summary>
/// 回忆图标：回忆列表的格子、角色界面的回忆槽
/// </summary>
public class MemoryIcon : TableViewCell
{
    /// <summary>
    /// This single static size is shared by every cell.
    /// </summary>
    public static Vector2 CellSize = new Vector2(160, 170);

    public UIImage Icon;
    public UIImage Frame;
    public UIImage Rarity;
    public UIText Name;
    public GameObject InfoGo;
    public GameObject EmptyGo;//空槽
    public GameObject LockGo;//未开启的槽
    public GameObject SelectedGo;//当前装备（将被替换）的回忆

    public MemoryConfig Config { get; private set; }

    public void SetMemory(MemoryConfig config, bool isSelected)
    {
        Config = config;
        // The lock is cleared first, so a lock left by an earlier SetRoleMemory on this cell does
        // not stay visible.
        LockGo.SetActiveEx(false);
        if (config == null)
        {
            InfoGo.SetActiveEx(false);
            EmptyGo.SetActiveEx(true);
            SelectedGo.SetActiveEx(false);
            return;
        }
        EmptyGo.SetActiveEx(false);
        InfoGo.SetActiveEx(true);
        Icon.spriteInfo = config.GetIcon();
        Frame.spriteInfo = config.GetMemoryFrame();
        Rarity.spriteInfo = config.GetRarityIcon();
        // Name is optional, so layouts without a name label still work.
        if (Name != null)
        {
            Name.text = config.name;
        }
        SelectedGo.SetActiveEx(isSelected);
    }

    /// <summary>
    /// 角色身上的回忆槽
    /// </summary>
    public void SetRoleMemory(MemoryModel model, bool opened)
    {
        SetMemory(model != null ? model.Config : null, false);
        // For a slot that is not opened, the lock replaces the empty marker. If a model is set,
        // its info is still shown under the lock.
        if (!opened)
        {
            EmptyGo.SetActiveEx(false);
            LockGo.SetActiveEx(true);
        }
    }
}

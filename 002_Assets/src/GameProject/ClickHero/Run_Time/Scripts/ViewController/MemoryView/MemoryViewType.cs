public enum MemoryViewType
{
    None,           // 回忆列表
    RoleMemory,     // 为角色装备回忆
}

/*
 * Player-owned memory built from server JSON. updateSimple takes memory_id as config_id, and
 * updateExtra reads the equipment fields, rebuilds memory_ids and registers the memory in its
 * role's memorys slot.
 */
using System.Collections.Generic;
using LitJson;

// 玩家拥有的回忆
public class MemoryModel : UserModel<MemoryModel, MemoryConfig>
{
    public int role_id;                                 // 装备此回忆的角色，0为未装备
    public int slot;                                    // 装备在角色的第几个位置
    public List<int> memory_ids = new List<int>();      // 已拥有的同组回忆

    public RoleModel Role
    {
        get { return role_id > 0 ? UserModel<RoleModel, RoleConfig>.Get(role_id.ToString()) : null; }
    }

    public override void updateSimple(JsonData json)
    {
        // Set before the base update runs, so the base already sees this memory's config id.
        config_id = json["memory_id"].ToInt();
        base.updateSimple(json);
    }

    public override void updateExtra(JsonData json)
    {
        base.updateExtra(json);
        UpdateValue(ref role_id, json["role_id"]);
        UpdateValue(ref slot, json["slot"]);
        memory_ids.Clear();
        JsonData ids = json["memory_ids"];
        if (ids != null && ids.IsArray)
        {
            foreach (JsonData v in ids.ToArray())
            {
                memory_ids.Add(v.ToInt());
            }
        }
        // The memory's own id always counts as owned, even when memory_ids is missing or leaves it
        // out.
        if (!memory_ids.Contains(config_id))
        {
            memory_ids.Add(config_id);
        }
        var role = Role;
        // Only an existing role with a slot inside its memorys array takes this memory.
        if (role != null && slot >= 0 && slot < role.memorys.Length)
        {
            role.memorys[slot] = this;
        }
    }

    // 是否拥有同组中的这个回忆
    public bool Contains(MemoryConfig config)
    {
        return config != null && memory_ids.Contains(config.memory_id);
    }
}

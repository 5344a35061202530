/*
 * Each row is one memory card variant; on load it converts its Position list to a Vector3 and
 * registers itself in two static indexes. MemoryGroups collects rows sharing a main_id in load
 * order. RoleMemories lists, for each wearer role, the main_ids it can use, with key 0 holding
 * main_ids open to every role. GetRoleMemories merges the key 0 list with the role's own list. The
 * sprite getters build a path from a PathInfo folder and a name, then fall back to a fixed sprite
 * name when the loader returns null.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class MemoryConfig : ConfigModel<MemoryConfig>
{
    public int memory_id;
    public int main_id;
    public int gallery_id;
    public string name;
    public int role_id;
    public string role_remark;
    public int type;
    public List<int> WearRoleIds;
    public int rarity;
    public int element;
    public string description;
    public List<int> SubSkillIds;
    public int unlock_type;
    public Cost Cost;
    public int resource_id;
    public int next_id;
    public List<int> Position;
    public string call_memory;
    public string origin;
    public Vector3 Pos;

    private static List<MemoryConfig> m_MemoriesHave = new List<MemoryConfig>(); //所有已拥有的回忆
    /// <summary>
    /// 当前个体回忆map
    /// <para>Dic[主ID]= 个体回忆</para>
    /// <para>可匹配1,2,3 稀有度的回忆</para>
    /// </summary>
    private static Dictionary<int, List<MemoryConfig>> MemoryGroups = new Dictionary<int, List<MemoryConfig>>();
    /// <summary>
    /// 角色－当前可拥有的回忆主ID
    /// </summary>
    private static Dictionary<int, List<int>> RoleMemories = new Dictionary<int, List<int>>();

    public static void Reset()
    {
        //先清空，再重新进行计算
        m_MemoriesHave.Clear();
        MemoryGroups.Clear();
        RoleMemories.Clear();
    }

    /// <summary>
    /// Counts groups whose first row has a positive gallery_id; every list has at least one row
    /// because a list is created only when a row is added to it.
    /// </summary>
    public static int GetMemoryGroupsCount
    {
        get
        {
            int count = 0;
            foreach (var memory in MemoryGroups.Values)
            {
                if (memory[0].gallery_id > 0)
                {
                    count += 1;
                }
            }
            return count;
        }
    }
    /// <summary>
    /// 获取回忆组
    /// </summary>
    public static List<MemoryConfig> GetMemoryGroup(int group_id)
    {
        if (MemoryGroups.ContainsKey(group_id))
        {
            return MemoryGroups[group_id];
        }
        return null;
    }

    public static List<int> GetRoleMemories(int roleid)
    {
        List<int> memories = new List<int>();
        // Shared memories come first, then the role's own: key 0 [10, 11] and role 5 [20] give
        // [10, 11, 20] for role 5. A new list is built, so changing it leaves the static lists
        // untouched.
        if (RoleMemories.ContainsKey(0))
        {
            AddList(memories, RoleMemories[0]);
        }

        if (RoleMemories.ContainsKey(roleid))
        {
            AddList(memories, RoleMemories[roleid]);
        }
        return memories;
    }

    static void AddList(List<int> firstList, List<int> secondList)
    {
        if (firstList == null)
        {
            firstList = new List<int>();
        }

        // Nothing is appended when secondList is null or empty.
        if (secondList == null || secondList.Count < 1)
        {
            return;
        }

        for (int i = 0, max = secondList.Count; i < max; i++)
        {
            firstList.Add(secondList[i]);
        }
    }

    public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();
        // Pos is reset first and then takes up to three entries, with x negated: [100, 50] gives
        // (-100, 50, 0). Entries after the third are ignored.
        Pos = Vector3.zero;
        if (Position != null && Position.Count > 0)
        {
            for (int i = 0, max = Position.Count; i < max; i++)
            {
                if (i == 0)
                {
                    Pos.x = -Position[i];
                }
                if (i == 1)
                {
                    Pos.y = Position[i];
                }
                if (i == 2)
                {
                    Pos.z = Position[i];
                }
            }
        }

        //回忆的组合
        if (!MemoryGroups.ContainsKey(main_id))
        {
            MemoryGroups.Add(main_id, new List<MemoryConfig>(3));
        }
        MemoryGroups[main_id].Add(this);


        // Rows with no wearer roles go under key 0, which GetRoleMemories adds for every role.
        if (WearRoleIds == null || WearRoleIds.Count < 1)
        {
            if (!RoleMemories.ContainsKey(0))
            {
                RoleMemories.Add(0, new List<int>());
            }

            // Several rows share a main_id, so the check keeps each main_id once per role.
            if (!RoleMemories[0].Contains(main_id))
            {
                RoleMemories[0].Add(main_id);
            }
        }
        else
        {
            for (int i = 0; i < WearRoleIds.Count; i++)
            {
                var id = WearRoleIds[i];
                if (!RoleMemories.ContainsKey(id))
                {
                    RoleMemories.Add(id, new List<int>());
                }
                if (!RoleMemories[id].Contains(main_id))
                {
                    RoleMemories[id].Add(main_id);
                }
            }
        }
    }
    public SpriteInfo GetRarityIcon()
    {
        return GameImageTool.GetRarityIcon(rarity);
    }

    public SpriteInfo GetIcon()
    {
        // Resolves the icon name through the row's ResourcesConfig entry; if no sprite loads, the
        // memory_0 icon is used.
        var res = ResourcesConfig.Get(resource_id);
        var ico = Loader.GetSpriteInfo(PathInfo.ImageMemoryIconPath + res.icon);
        if (ico == null)
        {
            ico = Loader.GetSpriteInfo(PathInfo.ImageMemoryIconPath + "memory_0");
        }
        return ico;
    }

    public SpriteInfo GetMemoryStar(int star = 0)
    {
        // An unknown star value falls back to the star 1 sprite.
        var spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "memory_star_" + star);
        if (spriteInfo == null)
        {
            spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "memory_star_1");
        }
        return spriteInfo;
    }

    public SpriteInfo GetMemoryFrame()
    {
        // Rarities without their own frame use the rarity 2 frame; GetMemoryFGFrame follows the
        // same rule.
        var temp = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "memory_frame_" + rarity);
        if (temp == null)
        {
            temp = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "memory_frame_2");
        }
        return temp;
    }

    public SpriteInfo GetFGIcon()
    {
        // Uses the resource's fg name in the CG folder, with cg_test when nothing loads.
        var res = ResourcesConfig.Get(resource_id);
        var ico = Loader.GetSpriteInfo(PathInfo.ImageCGPath + res.fg);
        if (ico == null)
        {
            ico = Loader.GetSpriteInfo(PathInfo.ImageCGPath + "cg_test");
        }
        return ico;
    }

    public SpriteInfo GetMemoryFGFrame()
    {
        var temp = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "memory_full_frame_" + rarity);
        if (temp == null)
        {
            temp = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "memory_full_frame_2");
        }
        return temp;
    }

    public SpriteInfo GetMemoryIconBack()
    {
        // Card backs fall back to the rarity 1 image.
        var temp = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "beimian_" + rarity);
        if (temp == null)
        {
            temp = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "beimian_1");
        }
        return temp;
    }
}

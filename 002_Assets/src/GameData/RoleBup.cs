/*
 * Holds the stat gains a role receives at each star level and answers lookups by role and star.
 * Every loaded row files itself in the static roleBupDatas map, first by role_id and then by star,
 * so Reset has to clear it before rows are loaded again, or adding a repeated star throws. Get
 * logs an error and returns null for an unknown role or star, and GetBup turns that null into 0.
 * GetAttribute adds the gains of every star below the given one. The number of rows found for a
 * role is reported as its break count.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
/// <summary>
/// 角色升星
/// </summary>
public class RoleBupConfig : ConfigModel<RoleBupConfig>
{
    public int id;              //主键ID
    public int star;            //星级
    public int role_id;         //角色ID
    public Cost Cost;           //升星消耗
    public int attack_up;       //攻击力提升
    public int hp_up;           //体力提升
    public int speed_up;        //速度提升
    public int product_up;      //生产力提升
    public int autoquest_up;    //自动探索提升
    public int attack_rate;
    public int hp_rate;
    public int speed_rate;
    public int product_rate;
    public int autoquest_rate;
    /// <summary>
    /// Outer key is role_id, inner key is star; each inner map holds one row per star.
    /// </summary>
    private static Dictionary<int, Dictionary<int, RoleBupConfig>> roleBupDatas = new Dictionary<int, Dictionary<int, RoleBupConfig>>();

    public static void Reset()
    {
        roleBupDatas.Clear();
    }

    public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();
        if (!roleBupDatas.ContainsKey(role_id))
        {
            roleBupDatas.Add(role_id, new Dictionary<int, RoleBupConfig>());
        }
        // Dictionary.Add throws if two rows share both role_id and star.
        roleBupDatas[role_id].Add(star, this);
    }
    public static RoleBupConfig Get(int roleid, int star)
    {
        if (!roleBupDatas.ContainsKey(roleid))
        {
            Utils.LogError("没有找到该角色的信息" + roleid);
            return null;
        }

        if (!roleBupDatas[roleid].ContainsKey(star))
        {
            Utils.LogError("没有找到该角色的信息" + roleid + "/" + star);
            return null;
        }

        return roleBupDatas[roleid][star];
    }

    public static int GetRoleBreakTimes(int roleid)
    {
        if (!roleBupDatas.ContainsKey(roleid))
        {
            return 0;
        }
        // Counts star rows, for example rows for stars 0 to 4 give 5; a role with no rows gives 0.
        return roleBupDatas[roleid].Count;
    }

    /// <summary>
    /// role_id对应的星级对应的每星级增加的属性，例如：角色基础攻击（250） + 星级增加攻击（role_id, star No）
    /// </summary>
    public static int GetBup(BasicAttribute type, int role_id, int star)
    {
        int bup = 0;
        RoleBupConfig bupConfig = Get(role_id, star);
        if (bupConfig == null)
        {
            return 0;
        }
        switch (type)
        {
            case BasicAttribute.Hp:
                bup = bupConfig.hp_up;
                break;
            case BasicAttribute.Attack:
                bup = bupConfig.attack_up;
                break;
            case BasicAttribute.Speed:
                bup = bupConfig.speed_up;
                break;
            case BasicAttribute.Quest:
                bup = bupConfig.autoquest_up;
                break;
            case BasicAttribute.Production:
                bup = bupConfig.product_up;
                break;
        }
        return bup;
    }

    //获取指定角色星级的加成
    public static int GetAttribute(BasicAttribute type, int role_id, int star)
    {
        // Sums rows 0 through star-1: star 3 adds the gains of stars 0, 1 and 2, and a missing row
        // contributes 0 after an error log.
        if (star > 0)
        {
            int bup = 0;
            for (int j = 0; j < star; j++)
            {
                bup += GetBup(type, role_id, j);
            }
            return bup;
        }

        //第0次的bup不进行加成
        return 0;
    }
}

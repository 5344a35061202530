/*
 * Keeps skin models keyed by skin_id, adding each config only once. GetList filters them by
 * evolution type: it stores the type in the static listType, which CanAdd then reads. Suffix and
 * star strings come from the game config lists. They are loaded on first use, and each Init call
 * clears and rebuilds them.
 */
using AVG;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
public class SkinModel : UserModel<SkinModel, SkinConfig>
{
    public static int listType = 0;

    static List<string> skinSuffixs = new List<string>();
    static List<string> skinStarStrs = new List<string>();
    static bool isInit = false;

    public static string GetSuffix(int skin_star)
    {
        if (!isInit) Init();
        // Any star above 1 is clamped to 1, so only the first two suffixes can be returned; for
        // example, star 3 returns the suffix at index 1.
        skin_star = skin_star > 1 ? 1 : skin_star;
        return skinSuffixs[skin_star];
    }

    public static List<string> GetStarStrs()
    {
        if (!isInit) Init();
        return skinStarStrs;
    }

    public static void Init()
    {
        skinSuffixs.Clear();
        skinStarStrs.Clear();
        var arr = ConfigModel<GameConfigConfig>.User.skin_star_suffix.ToArray();
        for (int i = 0, count = arr.Count; i < count; i++)
            skinSuffixs.Add(arr[i].ToString());

        arr = ConfigModel<GameConfigConfig>.User.skin_star_type.ToArray();
        for (int i = 0, count = arr.Count; i < count; i++)
            skinStarStrs.Add(arr[i].ToString());
        isInit = true;
    }

    public static void Add(SkinConfig config)
    {
        string skinID = config.skin_id.ToString();
        if (!Datas.ContainsKey(skinID))
        {
            SkinModel model = new SkinModel();
            model.id = skinID;
            model.Config = config;
            Datas.Add(skinID, model);
        }
    }

    public static List<SkinModel> GetList(int type)
    {
        listType = type;
        return ListWith(CanAdd);
    }

    public static bool CanAdd(SkinModel model)
    {
        if (model == null)
        {
            return false;
        }

        if (model.Config.EvoType.Contains(listType))
        {
            return true;
        }

        return false;
    }
}

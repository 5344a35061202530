/*
 * Describes one emote row and resolves its art lazily through the ResourcesConfig row named by
 * resource_id. After each row loads, OnLoadJsonEnded files it under its item_id in a shared static
 * dictionary that GetList reads, so emotes of one item form a group. The cached resource row
 * decides the emote kind (frame animation, spine or plain image) and the per-frame timings. The
 * icon getters build sprite paths under the Emote folder and use a fixed fallback sprite when a
 * lookup returns null.
 */
using System.Collections.Generic;

public class EmoteConfig : ConfigModel<EmoteConfig>
{
    public int id;
    public int item_id;
    public int resource_id;
    public string remark;

    /// <summary>
    /// Filled on first access to res; if Get returns null the field stays null, so the lookup is
    /// repeated on each access.
    /// </summary>
    private ResourcesConfig _res;
    private EmoteType _emoteType;
    private List<float> _frameInternals;

    public ResourcesConfig res
    {
        get
        {
            if (_res == null)
            {
                _res = ResourcesConfig.Get(resource_id);
            }
            return _res;
        }
    }

    public EmoteType emoteType
    {
        get
        {
            // Zero means not yet worked out. The check order gives emote_frame priority over
            // spine, and png is used when both are empty; e.g. a row with both emote_frame and
            // spine set becomes gif.
            if (_emoteType == 0)
            {
                if (!string.IsNullOrEmpty(res.emote_frame))
                {
                    _emoteType = EmoteType.gif;
                }
                else if (!string.IsNullOrEmpty(res.spine))
                {
                    _emoteType = EmoteType.spine;
                }
                else
                {
                    _emoteType = EmoteType.png;
                }
            }

            return _emoteType;
        }
    }

    public override void OnLoadJsonEnded()
    {
        base.OnCheckLoadEnded();
        // Appends this row to the list for its item_id, creating the list on that id's first row;
        // the list keeps the order in which rows finished loading.
        if (_groupDic.ContainsKey(item_id))
        {
            _groupDic[item_id].Add(this);
        }
        else
        {
            List<EmoteConfig> t = new List<EmoteConfig>();
            t.Add(this);
            _groupDic.Add(item_id, t);
        }
    }

    public float GetFrameInternal(int index)
    {
        // Built once from res.FrameInterval, with each integer scaled by 0.001, so an entry of 80
        // becomes 0.08.
        if (_frameInternals == null)
        {
            _frameInternals = new List<float>();
            List<int> list = res.FrameInterval;
            for (int i = 0, n = list.Count; i < n; i++)
            {
                _frameInternals.Add(list[i] * 0.001f);
            }
        }
        if (_frameInternals.Count > 0)
        {
            // An index past the end reuses the last interval, so a 3-entry list returns entry 2
            // for index 5; with no intervals at all the method returns 0.1.
            if (index >= _frameInternals.Count)
            {
                index = _frameInternals.Count - 1;
            }
            return _frameInternals[index];
        }
        return 0.1f;
    }

    private static Dictionary<int, List<EmoteConfig>> _groupDic = new Dictionary<int, List<EmoteConfig>>();
    /// <summary>
    /// Returns the shared list itself, not a copy, or null when no emote row has that item_id.
    /// </summary>
    public static List<EmoteConfig> GetList(int group)
    {
        if (_groupDic.ContainsKey(group))
        {
            return _groupDic[group];
        }
        return null;
    }

    private static string EmoteDir = "Emote/";
    public SpriteInfo GetIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(EmoteDir + res.fg);
        if (icon == null)
        {
            icon = Loader.GetSpriteInfo(EmoteDir + "biaoqing");
        }
        return icon;
    }

    public SpriteInfo GetFrameIcon(int index)
    {
        SpriteInfo icon = Loader.GetSpriteInfo(EmoteDir + res.emote_frame + "/" + index);
        if (icon == null)
        {
            icon = Loader.GetSpriteInfo(EmoteDir + "biaoqing");
        }
        return icon;
    }

    public SpriteInfo GetEmoteGroupIcon()
    {
        ItemConfig item = ItemConfig.Get(item_id);
        // The group icon comes from the item's resource row, not this emote's; the local res hides
        // the property inside this method.
        ResourcesConfig res = ResourcesConfig.Get(item.resource_id);
        SpriteInfo icon = Loader.GetSpriteInfo(EmoteDir + res.icon);
        if (icon == null)
        {
            icon = Loader.GetSpriteInfo(EmoteDir + "biaoqingbao01");
        }
        return icon;
    }
}

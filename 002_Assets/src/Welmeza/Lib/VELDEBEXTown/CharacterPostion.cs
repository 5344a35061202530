/*
 * Loads per-image character offsets from a JSON file into a static table keyed by name, then uses
 * them to place character sprites in the UI. Init reads each file entry once, and the constructor
 * registers each new instance in the table. Get and SetImagePos call Init themselves the first
 * time they run. SetImagePos builds the image name from the skin and star, then waits for the
 * sprite to load before it positions the image.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class CharacterPostion
{
    public Vector2 FullPos;
    public Vector2 DetailPos;
    public string Name;

    /// <summary>
    /// Constructing an instance stores it in _datas under its name, replacing any entry that
    /// already has that name.
    /// </summary>
    public CharacterPostion(string name, JsonData data)
    {
        Name = name;
        FullPos = GetVector2(data["character_position_shu.jpg"]);
        DetailPos = GetVector2(data["character_position_heng.jpg"]);

        _datas[name] = this;
    }

    private static Dictionary<string, CharacterPostion> _datas = new Dictionary<string, CharacterPostion>();
    private static bool isInit = false;

    public static void Init()
    {
        // Get and SetImagePos call Init only while this flag is false.
        isInit = true;
        JsonData file = Loader.GetJsonData(PathInfo.GameCharacterFile, true);
        IDictionary<string, JsonData> dict = file.ToObject();
        foreach (KeyValuePair<string, JsonData> fg in dict)
        {
            string name = fg.Key;
            // A name that is already registered keeps its first entry; the repeat is only logged.
            if (_datas.ContainsKey(name))
            {
                Utils.Log("重複信息：" + name);
                continue;
            }
            new CharacterPostion(name, fg.Value);
        }
    }

    private static Vector2 GetVector2(JsonData data)
    {
        // A null position object gives (0,0).
        if (data == null) return Vector2.zero;

        int x = data["x"].ToInt();
        int y = data["y"].ToInt();
        return new Vector2(x, y);
    }

    public static CharacterPostion Get(string name)
    {
        Utils.Log("fg Name:"+name);
        if (!isInit) { Init(); }
        if (_datas.ContainsKey(name)) { return _datas[name]; }
        return null;
    }

    /// <summary>
    /// 根据Prefab位置信息调整位置偏移
    /// </summary>
    public static void SetImagePos(UIImage image, RoleModel model, CharactorPosType type, SkinConfig skin = null, int skin_star = -1)
    {
        if (!isInit)
        {
            Init();
        }
        // A null skin falls back to the model's skin, and a negative star falls back to the
        // model's star, so both defaults need a model.
        if (skin == null)
        {
            skin = model.skin;
        }
        if (skin_star < 0)
        {
            skin_star = model.skin_star;
        }
        ResourcesConfig resource = ConfigModel<ResourcesConfig>.Get(skin.resource_id);
        string fgId = resource.fg;
        // The lookup name is the resource's fg id, with the star suffix appended when it is not
        // empty.
        string starSuffix = SkinModel.GetSuffix(skin_star);
        if (!string.IsNullOrEmpty(starSuffix))
        {
            fgId += starSuffix;
        }
        CharacterPostion chaPos = Get(fgId);
        if (chaPos == null)
        {
            if (model != null)
            {
                Utils.LogWarning(model.Config.role_name + "没有位置信息id:" + model.id + "/star:" + model.star);
            }
            // If the name has no position data, the entry for character_3101 is used instead.
            chaPos = Get("character_3101");
        }
        // Positioning waits for the sprite to load because it reads the RectTransform's size. The
        // handler is attached before spriteInfo is set, so it is in place for this load.
        image.SpriteLoadedHandler += delegate ()
        {
            RectTransform rt = image.GetComponent<RectTransform>();
            Vector2 size = rt.sizeDelta;
            switch (type)
            {
                case CharactorPosType.Detail:
                    {
                        // Example: DetailPos (100,50) and size (200,400) give x = 100-667+100 =
                        // -467 and y = 375-50-200 = 125.
                        float x = chaPos.DetailPos.x - 667 + size.x * 0.5f;
                        float y = 375 - chaPos.DetailPos.y - size.y * 0.5f;
                        rt.anchoredPosition = new Vector2(x, y);
                        break;
                    }
                case CharactorPosType.Full:
                    {
                        // Full swaps the axes, reading FullPos.y and size.y for x, and it negates
                        // y. Example: FullPos (100,50) and size (200,400) give x = 50-667+200 =
                        // -417 and y = 375-100-100 = 175, so the image is anchored at (-417,-175).
                        float x = chaPos.FullPos.y - 667 + size.y * 0.5f;
                        float y = 375 - chaPos.FullPos.x - size.x * 0.5f;
                        rt.anchoredPosition = new Vector2(x, -y);
                        break;
                    }
            }
        };
        image.SetNativeSize();
        image.spriteInfo = skin.GetImage(skin_star);
    }
}

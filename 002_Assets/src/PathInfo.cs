/*
 * Static table of path pieces used to build asset locations. It holds absolute roots taken from
 * Unity's data, streaming-assets and persistent-data directories, plus relative config file paths
 * and image folder prefixes. The prefixes are meant to be joined with a file name, as in
 * ImageSkillPath + icon. AssetPath appends four slashes to the data path so a single Replace can
 * drop the trailing Assets folder; for example "/proj/Assets" becomes "/proj/". Every field is a
 * public, mutable static, so an assignment changes all later lookups.
 */
using UnityEngine;

/// <summary>
/// 所有路径信
/// </summary>
public class PathInfo
{
    /// <summary>
    /// 给美术看的AssetPath
    /// </summary>
    public static string AssetPath = (Application.dataPath + "////").Replace("/Assets////", "/");
    /// <summary>
    /// Depends on Utils.Platform: under the OSX editor it returns the bundle build folder
    /// (ResourcePath), and on any other platform it returns DocumentPath.
    /// </summary>
    public static string RootPath { get { return Utils.Platform == RuntimePlatform.OSXEditor ? ResourcePath : DocumentPath; } }
    /// <summary>
    /// 资源输出目录
    /// </summary>
    public static string ResourcePath = Application.dataPath + "/Editor/BuildBundles/Resources/";
    

    /// <summary>
    /// Both the streaming and document roots end in "/Assets/", so a relative path such as a config
    /// file or an image prefix can be appended without adding a separator.
    /// </summary>
    public static string StreamingPath = Application.streamingAssetsPath + "/Assets/";
    public static string DocumentPath = Application.persistentDataPath + "/Assets/";
    public static string ResourceCustomPath = "Assets/Editor/BuildBundles/Resources/";    

    /// <summary>
    /// Config file paths carry no root of their own and need one joined in front of them.
    /// </summary>
    public static string GameViewFile = "Config/ViewPath.txt";

    public static string GameVELDEBEXMapFile = "Config/veldebex_map.json";

    public static string GameCharacterFile = "Config/character_position.json";

    /// <summary>
    /// Each image prefix ends in a slash so a bare file name can follow; for example ImageTrumpPath
    /// + "trump_0" gives "Trump/trump_0".
    /// </summary>
    public static string ImageElementPath = "Element/";

    public static string ImageRarityPath = "Rarity/";

    public static string ImageBuffPath = "Buff/";

    public static string ImageOtherPath = "Other/";

    public static string ImageBossPath = "Boss/";

    public static string ImageRoleHeadPath = "Head/";

    public static string ImageBookPath = "Book/";

    public static string ImageRoleFgPath = "Character/";

    public static string ImageTrumpPath = "Trump/";

    public static string ImageItemPath = "Item/";

    public static string ImageSkillPath = "Skill/";

    public static string ImageMapIconPath = "Maps/";

    public static string ImageSkinIconPath = "Skin/";

    public static string ImageLotteryPath = "Lottery/";

    public static string ImageBuildingIconPath = "BuildingIcon/";

    public static string ImageBuildingFgPath = "Building/";

    public static string ImageMemoryIconPath = "MemoryIcon/";

    public static string ImageActivityPath = "Activity/";

    public static string ImageMapBgPath = "BG_Maps/";

    public static string ImageLoginBonusBgPath = "BG_LoginBonus/";

    public static string ImageBattleBgPath = "Effects/";

    public static string ImageCGPath = "BG_CG/";

    public static string ImageAvgBgPath = "BG_AVG/";

    public static string ImageAutoExploreBgPath = "AutoExplore/";
}

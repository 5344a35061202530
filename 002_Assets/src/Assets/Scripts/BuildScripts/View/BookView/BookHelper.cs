/*
 * Static helpers for book views. They look up scale and offset from ResourcesConfig by resource
 * id, and extension methods set icons, role images and Spine skeletons from configs. The helpers
 * also keep one shared building model and pick random roles. Lookups land in static fields, so
 * each call overwrites the last; the building model and the cached role list persist until
 * replaced.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public static class BookHelper
{
    private static BuildingModel BuildingModel;
    private static SkinConfig mSkinConfig;
    private static ResourcesConfig mResourcesConfig;
    private static List<RoleModel> mRoleModels;
    private static RoleModel model;
    /// <summary>
    /// Rich-text format: the first two slots hold the size and text of the first character, the
    /// last two the rest.
    /// </summary>
    private const string NameFormat = "<size={0}>{1}</size><size={2}>{3}</size>";
    public enum BookResType
    {
        Role = 0,

        Monster = 1,

        Trump = 2,

        Item = 3,

        Building = 4,
    }

    /// <summary>
    /// The one building model currently shown; Create destroys it before building another.
    /// </summary>
    private static BuildingUnit BuildingObject = null;
    /// <summary>
    /// Returns a percentage, 100 when no usable entry exists; callers multiply it by 0.01. Role
    /// reads entry 0 for star 0 and entry 1 otherwise, and needs two entries; other types read
    /// entry 0. Example: [80, 120] for a role with star 3 gives 120, scale 1.2.
    /// </summary>
    public static int GetBookModelScale(int id,BookHelper.BookResType bookResType = BookHelper.BookResType.Role,int star = 0)
    {
        int num = 100;
        mResourcesConfig = ConfigModel<ResourcesConfig>.Get(id, true);
        if (bookResType == BookResType.Role)
        {
            num = mResourcesConfig == null || mResourcesConfig.BookModelScale == null || mResourcesConfig.BookModelScale.Count < 2 ? 100 : (star == 0 ? mResourcesConfig.BookModelScale[0] : mResourcesConfig.BookModelScale[1]);
        }
        else
        {
            num = mResourcesConfig == null || mResourcesConfig.BookModelScale == null || mResourcesConfig.BookModelScale.Count < 1 ? 100 : mResourcesConfig.BookModelScale[0];
        }
        return num;
    }

    public static Vector3 GetBookModelOffset(int id)
    {
        mResourcesConfig = ConfigModel<ResourcesConfig>.Get(id, true);
        return mResourcesConfig == null ? Vector3.zero : mResourcesConfig.BookModelOffsetPos;
    }

    public static void SetTrumpIcon(this UIImage image, TrumpConfig config)
    {
        if (image == null || config == null) return;
        image.spriteInfo = config.GetIconBig();
        image.SetNativeSize();
        image.transform.localScale = 0.8f * Vector3.one;
        float num = GetBookModelScale(config.trump_id, BookHelper.BookResType.Trump) * 0.01F;
        image.transform.localScale = new Vector3(num, num, num);
        // The Vector3 sum is assigned to a Vector2 position, so only x and y count: offset (0,
        // -20) places the icon at (0, 290).
        image.rectTransform.anchoredPosition = new Vector3(0f, 310f) + GetBookModelOffset(config.trump_id);
    }

    public static void SetPropIcon(this UIImage image, ItemConfig config)
    {
        if (image == null || config == null) return;
        image.spriteInfo = config.GetIcon();
        image.SetNativeSize();
        image.transform.localScale = 0.8f * Vector3.one;
        float num = GetBookModelScale(config.item_id, BookResType.Item) * 0.01F;
        image.transform.localScale = new Vector3(num, num, num);
        image.rectTransform.anchoredPosition = new Vector3(0f, 310f) + GetBookModelOffset(config.item_id);
    }

    /// <summary>
    /// Unlike item and trump icons, the skeleton sits at the offset alone, with no base height
    /// added.
    /// </summary>
    public static void UpdateSkeleton(this SkeletonGraphic graphic, EnemyInfoConfig config)
    {
        config.UpdateSpine(graphic.transform, null);
        var s = GetBookModelScale(config.resource_id, BookResType.Monster) * 0.01f;
        graphic.transform.localScale = new Vector3(s, s, s);
        graphic.rectTransform.anchoredPosition = GetBookModelOffset(config.resource_id);
    }

    /// <summary>
    /// Keeps at most one building model alive: any previous one is destroyed first, and a null
    /// config only destroys. Scaling and placement run only when the model, its Image and
    /// OutsideRect all exist.
    /// </summary>
    public static void Create(BuildingConfig config = null, Transform parent = null)
    {
        if (config != null)
        {
            if (BuildingObject != null)
            {
                GameObject.Destroy(BuildingObject.gameObject);
                BuildingObject = null;
            }

            BuildingObject = BuildingUnit.Create2D(config, parent);

            if (BuildingObject != null && BuildingObject.Image != null && BuildingObject.Image.OutsideRect != null)
            {
                float num = GetBookModelScale(config.resource_id, BookHelper.BookResType.Building) * 0.01F;
                BuildingObject.transform.localScale = new Vector3(num, num, num);
                float y = BuildingObject.Image.OutsideRect.sizeDelta.y;
                // Lowers the image by half the OutsideRect height: a height of 400 puts it at y =
                // -200.
                BuildingObject.Image.Rect().localPosition = new Vector3(0f, -y / 2f);
            }
        }
        else if (BuildingObject != null)
        {
            GameObject.Destroy(BuildingObject.gameObject);
            BuildingObject = null;
        }
    }

    /// <summary>
    /// Fills the cached role list from RoleModel.List only when it is null or empty. It then picks
    /// an index from 0 to Count - 1, since the integer Random.Range excludes its upper bound. The
    /// pick is also stored in the static model field.
    /// </summary>
    public static RoleModel SetRandomLive2DRole()
    {
        if (mRoleModels == null||mRoleModels.Count<1)
        {
            mRoleModels = RoleModel.List();
        }
        lock (mRoleModels)
        {
            var rand = Random.Range(0, mRoleModels.Count);
            model = mRoleModels[rand];
        }
        return model;
    }


    /// <summary>
    /// Same random pick as SetRandomLive2DRole, without the lock, then sets the role's default skin
    /// image.
    /// </summary>
    public static void SetRandomRoleIcon(this UIImage image)
    {
        if (mRoleModels == null || mRoleModels.Count < 1)
        {
            mRoleModels = RoleModel.List();
        }
        var rand = Random.Range(0, mRoleModels.Count);
        model = mRoleModels[rand];
        if (model != null)
        {
            image.SetCharactorImage(model.Config);
        }
    }

    public static void SetCharaIcon(this UIImage image, RoleConfig roleConfig, int star)
    {
        if (roleConfig != null)
        {
            image.spriteInfo = roleConfig.GetCharaIcon(star);
            image.SetNativeSize();
        }
    }

    /// <summary>
    /// Uses the star of the player's RoleModel for this role, or star 0 when no model is found.
    /// </summary>
    public static void SetCharaIcon(this UIImage image, RoleConfig roleConfig)
    {
        if (roleConfig != null)
        {
            var roleModel = UserModel<RoleModel, RoleConfig>.Get(roleConfig.role_id.ToString());
            SetCharaIcon(image, roleConfig, roleModel != null ? roleModel.star : 0);
        }
    }

    public static void SetCharactorImage(this UIImage image, RoleConfig config, int star)
    {
        if (config != null)
        {
            mSkinConfig = config.GetDefaultSkin();
            image.spriteInfo = mSkinConfig.GetImage(star);
            image.SetNativeSize();
        }
    }

    public static void SetCharactorImage(this UIImage image, RoleConfig config)
    {
        if (config != null)
        {
            var roleModel = UserModel<RoleModel, RoleConfig>.Get(config.role_id.ToString());
            SetCharactorImage(image, config, roleModel != null ? roleModel.star : 0);
        }
    }

    public static void SetCharactorImage(this UIImage image, int roledId, int star)
    {
        var showSkin = ConfigModel<SkinConfig>.Get(roledId);
        if (showSkin != null)
        {
            image.spriteInfo = showSkin.GetImage(star);
            image.SetNativeSize();
        }
    }

    /// <summary>
    /// Localizes the string, then wraps its first character and the rest in separate size tags:
    /// "Alice" with defaults gives &lt;size=52&gt;A&lt;/size&gt;&lt;size=42&gt;lice&lt;/size&gt;.
    /// Null or empty returns empty without localizing.
    /// </summary>
    public static string GetFirstNameToLarge(this string str, int firstSize = 52, int secondSize = 42)
    {
        if (string.IsNullOrEmpty(str)) return string.Empty;
        str = LocalizationMgr.I.GetLanguageSingle(str);
        int n = str.Length;
        string a = str.Substring(0, 1);
        string b = str.Substring(1, n - 1);
        string result = string.Format(NameFormat, firstSize, a, secondSize, b);
        return result;
    }
}

/*
 * Resolves a skin's icons, images and Live2D through its ResourcesConfig row. Where an evolution
 * value is given, the SkinModel suffix is appended when it is non-empty. The synchronous getters
 * fall back to built-in unknown-role or default skin sprites when loading fails, while SetIcon
 * hands a fallback path to the async loader. Every method except GetSkinIcon expects resource_id
 * to name a loaded ResourcesConfig row.
 */
using LitJson;
using System.Collections.Generic;

public class SkinConfig : ConfigModel<SkinConfig>
{
	/// <summary>
	/// 编号
	/// </summary>
	public int skin_id;
	/// <summary>
	/// 名字
	/// </summary>
	public string name;


	/// <summary>
	/// 角色改变形态列表
	/// </summary>
	public List<int> EvoType; 

	/// <summary>
	/// 资源编号
	/// </summary>
	public int resource_id;
	/// <summary>
	/// 角色编号
	/// </summary>
	public int role_id;
	/// <summary>
	/// 剧情编号
	/// </summary>
	public int story_id;

	public void SetIcon(UIImage img, int evo, bool nativeSize = false)
	{
		var icon = ConfigModel<ResourcesConfig>.Get(this.resource_id);
		SpriteInfo si = null;
		// Builds the head icon path plus the suffix; the fallback path is passed to
		// Loader.SetSpriteAsync rather than checked here.
		string iconPath = PathInfo.ImageRoleHeadPath + icon.icon;

		string suffix = SkinModel.GetSuffix(evo);
		if (!string.IsNullOrEmpty(suffix))
		{
			iconPath += suffix;
		}
		Loader.SetSpriteAsync(img, iconPath, PathInfo.ImageOtherPath + "icon_touxiangbiandui",nativeSize);
	}

    public SpriteInfo GetIcon(int evo)
    {
        var icon = ConfigModel<ResourcesConfig>.Get(this.resource_id);
        SpriteInfo si = null;
        string iconPath = PathInfo.ImageRoleHeadPath + icon.icon;

        string suffix = SkinModel.GetSuffix(evo);
        if (!string.IsNullOrEmpty(suffix))
        {
            iconPath += suffix;
        }
        si = Loader.GetSpriteInfo(iconPath);

        if (null == si)
        {
            si = GameImageTool.GetUnknowRoleIcon();
        }

        return si;
    }

    public SpriteInfo GetQIcon()
    {
        var icon = ConfigModel<ResourcesConfig>.Get(this.resource_id);
        SpriteInfo si = null;
        // Inserts "q" at index 4 of the icon name, so "head001" becomes "headq001"; a name shorter
        // than 4 characters throws ArgumentOutOfRangeException. No evolution suffix is applied.
        string iconPath = PathInfo.ImageRoleHeadPath + icon.icon.Insert(4, "q");
        si = Loader.GetSpriteInfo(iconPath);

        if (null == si)
        {
            si = GameImageTool.GetUnknowRoleIcon();
        }

        return si;
    }

	public SpriteInfo GetImage(int evo)
	{
		var image = ConfigModel<ResourcesConfig>.Get(this.resource_id);
		SpriteInfo si = null;
		// Full-body foreground image built from fg, with the suffix added and the unknown-role
		// image as fallback.
		string imagePath = PathInfo.ImageRoleFgPath + image.fg;
		string suffix = SkinModel.GetSuffix(evo);
		if (!string.IsNullOrEmpty(suffix))
		{
            imagePath += suffix;
		}
        si = Loader.GetSpriteInfo(imagePath);

        if (null == si)
        {
            si = GameImageTool.GetUnknowRoleImage();
        }
		return si;
	}

    public void UpdateLive2D(AVG.Live2DRole role, int evo, Callback_Prefab cb = null)
    {
        var resource = ConfigModel<ResourcesConfig>.Get(this.resource_id);
        // Hands the role, evo and callback on to the resource row's own UpdateLive2D.
        resource.UpdateLive2D(role, evo, cb);
    }

    /// <summary>
    /// 获得皮肤角色展示图
    /// </summary>
    public SpriteInfo GetSkinIcon(int evo = 0)
    {
        // The path uses the numeric resource_id itself; resource_id 12 gives ImageSkinIconPath +
        // "12" before any suffix. The fallback sprite depends on evo.
        var path = PathInfo.ImageSkinIconPath;
        path += this.resource_id;

        string suffix = SkinModel.GetSuffix(evo);
        if (!string.IsNullOrEmpty(suffix))
        {
            path += suffix;
        }

        var sprite = Loader.GetSpriteInfo(path);
        if(sprite == null)
        {
            sprite = GameImageTool.GetDefaultSkinIcon(evo);
        }

        return sprite;
    }
}

/*
 * Holds the art and Live2D settings of one resource id. On load, BookModelOffset becomes
 * BookModelOffsetPos, reading up to three entries as x, y and z. UpdateLive2D picks the model name
 * for an evolution stage and places the loaded model using the child or adult offset and scale.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using AVG;
/// <summary>
/// 资源
/// </summary>
public class ResourcesConfig : ConfigModel<ResourcesConfig>
{
    public int res_id;
    public string icon;
    public string icon_big;
    public string friend_icon;
    public string fg;
    public string cut_in;
    public string live2d;
    public int anim_id;
    public int enemy_head;
    public string spine;
    public string spine_skin;
    public string emote_frame;
    public int frame_count;
    public List<int> FrameInterval;
    public string remark;
    /// <summary>
    /// 回忆背景
    /// </summary>
    public string book_bg;
    //自动探索背景
    public string auto_explore_bg;
    public string daily_boss_windows;
    public int avg_y_offset;
    public int avg_y_offset_adult;
    public int live2d_scale;
    public int live2d_scale_adult;
    public List<int> BookModelScale;
    public List<int> BookModelOffset;
    public Vector3 BookModelOffsetPos;

    public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();
        BookModelOffsetPos = Vector3.zero;

        if (BookModelOffset != null && BookModelOffset.Count > 0)
        {
            for (int i = 0, max = BookModelOffset.Count; i < max; i++)
            {
                if (i == 0)
                {
                    BookModelOffsetPos.x = BookModelOffset[i];
                }
                if (i == 1)
                {
                    BookModelOffsetPos.y = BookModelOffset[i];
                }
                if (i == 2)
                {
                    BookModelOffsetPos.z = BookModelOffset[i];
                }
            }
        }
    }

    public void SetBossIcon(UIImage image, bool nativeSize = false)
    {
        // The path joins the boss folder with daily_boss_windows, and the sprite is loaded
        // asynchronously.
        Loader.SetSpriteAsync(image, PathInfo.ImageBossPath + daily_boss_windows, string.Empty, nativeSize);
        image.SetNativeSize();
    }

    public void UpdateLive2D(Live2DRole role, int evo, Callback_Prefab cb = null)
    {
        if (role == null)
        {
            return;
        }
        var suffix = SkinModel.GetSuffix(evo);
        string c;
        // Names containing npc are used as they are; others get the suffix for evo appended.
        if (live2d.Contains("npc"))
        {
            c = live2d;
        }
        else
        {
            c = live2d + suffix;
        }

        // A zero scale means 100 percent, and the replacement is stored on this row.
        if (live2d_scale == 0)
        {
            live2d_scale = 100;
        }
        if (live2d_scale_adult == 0)
        {
            live2d_scale_adult = 100;
        }
        role.AddLive2D(c, (ret) =>
        {
            // evo 0 uses the child offset and scale, and any other value uses the adult ones:
            // offset 40 gives y -147.5, and scale 120 gives 984 on x and y.
            ret.transform.localPosition = new Vector3(0, (evo == 0 ? avg_y_offset : avg_y_offset_adult) - 187.5f);
            ret.transform.localScale = new Vector3(820 * (evo == 0 ? live2d_scale : live2d_scale_adult) / 100f, 820 * (evo == 0 ? live2d_scale : live2d_scale_adult) / 100f, 1);
            if (cb != null)
            {
                // The caller's callback runs only after the placement above.
                cb(ret);
            }
        });
    }
}

/*
 * Loading-screen view built from the "SceneLoadingView" prefab under Navigation. Open shows a
 * random loading tip from LoadingtipsConfig. The tip is also kept in the static Text so Close can
 * show it again. Close then waits 0.5 s before firing Callback.
 */
using UnityEngine;
using UnityEngine.Sprites;
using AVG;

public class SceneLoadingView: ViewController
{
    public UIImage Bg;
    public UIImage Img;
    public GameObject Root;
    public UIText Msg;
    public static string Text = string.Empty;
    public Callback Callback;

    public static SceneLoadingView Create()
    {
        string path = ViewPath.GetViewPath("SceneLoadingView");
        GameObject go = Loader.GetViewPrefab(path, Navigation.transform);
        return go.GetComponent<SceneLoadingView>();
    }

    public void Open()
    {
        // With no tips, Msg is left unchanged, and the modulo below never divides by zero.
        if (ConfigModel<LoadingtipsConfig>.Datas.Count == 0)
            return;

        int index = Utils.Rand.Next() % ConfigModel<LoadingtipsConfig>.Datas.Count;

        // Counts index down while walking the entries; the entry reached at zero is chosen. With 3
        // tips and Next() = 7, index is 1, so the second entry is used.
        foreach (var v in ConfigModel<LoadingtipsConfig>.Datas)
        {
            if (index == 0)
            {
                Msg.text = Text = v.Value.des;
            }
            index--;
        }
    }

    /// <summary>
    /// 关闭表现
    /// </summary>
    public void Close()
    {
        Msg.text = Text;
        ActDelayTime act = new ActDelayTime();
        act.time = 0.5;
        act.run(this.gameObject);
        // Callback, if set, is called when the delay action ends.
        act.onEnd = () =>
        {
            if (Callback != null)
                Callback();
        };
    }
}

/*
 * The scene's root MonoBehaviour. On Awake it registers itself as the global navigator, and it
 * keeps a stack of open views whose last entry is the top. Pushing a view can hide every visible
 * view below it; that set is remembered in _hiddenBy, so closing or re-pushing the view reveals
 * exactly those views. Dialog views never hide others. After each stack change, the shared top bar
 * is shown just above the highest non-dialog view when that view needs it. A scene switch stores a
 * callback in a static field, and the next scene's Start runs it once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 场景的根节点: 管理本场景打开的界面栈, 以及场景之间的切换
/// </summary>
public class NavigateController : MonoBehaviour
{
    /// <summary>
    /// 切换场景后新场景要打开的界面
    /// </summary>
    public static SceneSwitchState SwitchState = SceneSwitchState.Normal;

    // 切换场景完成后的回调
    static Callback _switchCallback;

    public Camera UICamera;
    public BGNode BgNode;

    /// <summary>
    /// Open views in stack order. Index Count-1 is the top, and it gets RefreshUI when the view
    /// above it closes.
    /// </summary>
    readonly List<ViewController> _views = new List<ViewController>();
    // 打开某个界面时被它隐藏的界面
    readonly Dictionary<ViewController, List<ViewController>> _hiddenBy = new Dictionary<ViewController, List<ViewController>>();
    CommonTop _commonTop;

    public virtual BGNode Bg
    {
        get { return BgNode; }
    }

    /// <summary>
    /// 屏幕像素与设计分辨率的比例
    /// </summary>
    public static float SceneScale
    {
        // The smaller ratio is used so the design area fits both ways. Example: a 2560×1440 screen
        // over a 1280×720 design gives min(2, 2) = 2.
        get { return Mathf.Min(Screen.width / Utils.DesignWidth, Screen.height / Utils.DesignHeight); }
    }

    public int viewCount
    {
        get { return _views.Count; }
    }

    public string LastViewName
    {
        get { return _views.Count > 0 ? _views[_views.Count - 1].ViewName : string.Empty; }
    }

    protected virtual void Awake()
    {
        // Set first, so the calls that follow see this scene's navigator rather than the previous
        // scene's.
        ViewController.Navigation = this;
        AppBootStrap.Boot();
        ViewSequence.I.OnSceneStart();
        Canvas canvas = GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = gameObject.AddComponent<Canvas>();
        }
        if (canvas.worldCamera == null)
        {
            canvas.worldCamera = UICamera;
        }
        UpdateViewport(UICamera);
        OnAwakeFinished();
    }

    void Start()
    {
        OnStart();
        // Scenes without their own loading step clear the loading scene here. The others do it in
        // OnStartFinished.
        if (!haveLoading())
        {
            EmptyScene.Clear();
        }
        if (_switchCallback != null)
        {
            // The field is cleared before the call, so a callback that switches scene again keeps
            // the new callback it stores.
            Callback callback = _switchCallback;
            _switchCallback = null;
            callback();
        }
    }

    protected virtual void OnAwakeFinished()
    {
    }

    protected virtual void OnStart()
    {
    }

    /// <summary>
    /// 场景自己加载完成前保留加载界面
    /// </summary>
    protected virtual bool haveLoading()
    {
        return false;
    }

    /// <summary>
    /// 场景的界面打开完成
    /// </summary>
    protected virtual void OnStartFinished()
    {
        if (haveLoading())
        {
            EmptyScene.Clear();
        }
        ViewSequence.I.Next();
    }

    #region 场景切换
    public static void SwitchScene<T>(bool loading = false, Callback callback = null) where T : NavigateController
    {
        SwitchScene(typeof(T).Name, loading, callback);
    }

    public static void SwitchScene(string sceneName, bool loading = false, Callback callback = null)
    {
        // This overwrites any pending callback, so only the latest switch's callback runs, in the
        // next navigator's Start.
        _switchCallback = callback;
        if (loading)
        {
            // With loading, EmptyScene is loaded first, and the target scene name is handed over
            // through a static field.
            EmptyScene.NextScene = sceneName;
            SceneManager.LoadScene("EmptyScene");
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    /// <summary>
    /// 跳转到配置的场景/界面
    /// </summary>
    public static void JumpTo(JumpUnit unit, bool hideLast)
    {
        // 引导条目：界面打开后显示引导
        Callback_Object opened = (ret) => { if (unit.guide != null) GuideView.Show(unit.guide); };
        // This compares with the current navigator's class name, which is the name SwitchScene<T>
        // loads. A unit naming the current scene opens its view here without reloading.
        string current = ViewController.Navigation.GetType().Name;
        if (!string.IsNullOrEmpty(unit.scenename) && unit.scenename != current)
        {
            // After the switch, the view opens through the new scene's navigator, reached via
            // ViewController.Navigation.
            SwitchScene(unit.scenename, true, () =>
            {
                if (!string.IsNullOrEmpty(unit.viewname))
                {
                    ViewController.Navigation.OpenViewAsync(unit.viewname, hideLast, opened);
                }
                else
                {
                    opened(null);
                }
            });
            return;
        }
        if (!string.IsNullOrEmpty(unit.viewname))
        {
            ViewController.Navigation.OpenViewAsync(unit.viewname, hideLast, opened);
        }
        else
        {
            opened(null);
        }
    }

    /// <summary>
    /// 按设计分辨率给相机加黑边
    /// </summary>
    public static void UpdateViewport(Camera camera)
    {
        float screenAspect = (float)Screen.width / Screen.height;
        float designAspect = Utils.DesignWidth / Utils.DesignHeight;
        if (screenAspect > designAspect)
        {
            // A wider screen gets bars on the left and right. Example: 2400×1080 with a 16:9
            // design aspect gives 2.22 against 1.78, so w = 0.8 and the rect starts at x 0.1 with
            // width 0.8.
            float w = designAspect / screenAspect;
            camera.rect = new Rect((1 - w) / 2, 0, w, 1);
        }
        else
        {
            // A taller screen gets bars split evenly between top and bottom.
            float h = screenAspect / designAspect;
            camera.rect = new Rect(0, (1 - h) / 2, 1, h);
        }
    }
    #endregion

    #region 打开界面
    public void OpenViewAsync<T>(bool hideLast = true, Callback_Object callback = null) where T : ViewController
    {
        OpenViewAsync(typeof(T).Name, hideLast, callback);
    }

    public void OpenViewAsync<T>(ViewHideType hideType, Callback_Object callback = null) where T : ViewController
    {
        OpenViewAsync(typeof(T).Name, hideType == ViewHideType.HideTop, callback);
    }

    public void OpenViewAsync(string viewName, bool hideLast, Callback_Object callback)
    {
        // A view that is already open is moved to the top instead of loading another copy.
        ViewController opened = FindView(viewName);
        if (opened != null)
        {
            PushView(opened, hideLast, callback);
            return;
        }
        Loader.LoadPrefab(ViewPath.GetViewPath(viewName), transform, ret =>
        {
            // The prefab loads asynchronously, so the callback and RefreshUI run only after it
            // arrives.
            PushView((ret as GameObject).GetComponent<ViewController>(), hideLast, callback);
        });
    }

    public T OpenViewSync<T>(bool hideLast = true, Callback_Object callback = null) where T : ViewController
    {
        ViewController view = FindView(typeof(T).Name);
        if (view == null)
        {
            GameObject go = Loader.GetViewPrefab(ViewPath.GetViewPath(typeof(T).Name), transform);
            view = go.GetComponent<ViewController>();
        }
        PushView(view, hideLast, callback);
        return view as T;
    }

    public T OpenView<T>(bool hideLast = true) where T : ViewController
    {
        return OpenViewSync<T>(hideLast, null);
    }

    /// <summary>
    /// 下一帧再打开
    /// </summary>
    public void OpenViewDelay<T>(bool hideLast = true, Callback_Object callback = null) where T : ViewController
    {
        StartCoroutine(DelayOpen(typeof(T).Name, hideLast, callback));
    }

    IEnumerator DelayOpen(string viewName, bool hideLast, Callback_Object callback)
    {
        yield return null;
        OpenViewAsync(viewName, hideLast, callback);
    }

    /// <summary>
    /// 关闭所有界面后打开
    /// </summary>
    public void SwitchView<T>(Callback_Object callback = null) where T : ViewController
    {
        CloseAllViews();
        OpenViewAsync<T>(false, callback);
    }

    void PushView(ViewController view, bool hideLast, Callback_Object callback)
    {
        // Re-pushing an open view first reveals what it had hidden, so the new hidden set is taken
        // from current visibility.
        if (_views.Remove(view))
        {
            Reveal(view);
        }
        // 弹出框不隐藏下面的界面
        if (hideLast && view.MyViewQueue != ViewQueue.DialogView)
        {
            List<ViewController> hidden = new List<ViewController>();
            foreach (ViewController v in _views)
            {
                // Only views visible at this moment are recorded. A view already hidden by another
                // view stays tied to that other view.
                if (!v.Hided)
                {
                    v.SetHided(true);
                    hidden.Add(v);
                }
            }
            // When hideLast is false or the view is a dialog, no entry is made, so closing this
            // view reveals nothing.
            _hiddenBy[view] = hidden;
        }
        _views.Add(view);
        // The last sibling draws on top of the other views under this transform.
        view.transform.SetAsLastSibling();
        view.SetHided(false);
        UpdateCommonViews();

        // On each open the steps run in this order: OnViewOpenBegan, CheckNetwork, the caller's
        // callback, RefreshUI, OnViewOpenEnded. So the callback can set data before this open's
        // RefreshUI.
        view.SendMessage("OnViewOpenBegan", SendMessageOptions.DontRequireReceiver);
        view.CheckNetwork();
        if (callback != null)
        {
            callback(view);
        }
        view.RefreshUI();
        view.SendMessage("OnViewOpenEnded", SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    #region 关闭界面
    public void CloseView()
    {
        CloseView(1);
    }

    /// <summary>
    /// 关闭最上面的 count 个界面
    /// </summary>
    public void CloseView(int count)
    {
        // Stops early when the stack is empty, and a count of 0 or less closes nothing.
        for (int i = 0; i < count && _views.Count > 0; i++)
        {
            CloseView(_views[_views.Count - 1]);
        }
    }

    public void CloseView<T>() where T : ViewController
    {
        T view = GetView<T>();
        if (view != null)
        {
            CloseView(view);
        }
    }

    public void CloseView(ViewController view)
    {
        // A view that is not in the stack is only destroyed: no close messages, no reveal and no
        // ViewSequence notice.
        if (!_views.Remove(view))
        {
            Destroy(view.gameObject);
            return;
        }
        view.SendMessage("OnViewCloseBegan", SendMessageOptions.DontRequireReceiver);
        Reveal(view);
        view.SendMessage("OnViewCloseEnded", SendMessageOptions.DontRequireReceiver);
        Destroy(view.gameObject);
        UpdateCommonViews();
        if (_views.Count > 0)
        {
            _views[_views.Count - 1].RefreshUI();
        }
        ViewSequence.I.OnViewClosed(view);
    }

    public void CloseAllViews()
    {
        // The stack is copied and cleared first, so nothing is revealed and each view is destroyed
        // without close messages.
        List<ViewController> views = new List<ViewController>(_views);
        _views.Clear();
        _hiddenBy.Clear();
        foreach (ViewController v in views)
        {
            Destroy(v.gameObject);
            ViewSequence.I.OnViewClosed(v);
        }
        UpdateCommonViews();
    }

    /// <summary>
    /// 界面被销毁时移出界面栈
    /// </summary>
    public void RemoveView(ViewController view)
    {
        // This neither destroys the view nor notifies ViewSequence; it only updates the stack,
        // visibility and top bar.
        if (_views.Remove(view))
        {
            Reveal(view);
            UpdateCommonViews();
        }
    }

    // 重新显示被这个界面隐藏的界面
    void Reveal(ViewController view)
    {
        List<ViewController> hidden;
        if (_hiddenBy.TryGetValue(view, out hidden))
        {
            _hiddenBy.Remove(view);
            foreach (ViewController v in hidden)
            {
                // Views that were closed after being hidden are skipped.
                if (_views.Contains(v))
                {
                    v.SetHided(false);
                }
            }
        }
    }
    #endregion

    #region 查询
    public T GetView<T>() where T : ViewController
    {
        return FindView(typeof(T).Name) as T;
    }

    /// <summary>
    /// 界面在界面栈中的位置, 没有打开返回 -1
    /// </summary>
    public int IsOpend<T>() where T : ViewController
    {
        // Matches by type, including subclasses, whereas FindView matches ViewName.
        for (int i = 0; i < _views.Count; i++)
        {
            if (_views[i] is T)
            {
                return i;
            }
        }
        return -1;
    }

    ViewController FindView(string viewName)
    {
        foreach (ViewController v in _views)
        {
            if (v.ViewName == viewName)
            {
                return v;
            }
        }
        return null;
    }
    #endregion

    #region 通用界面
    /// <summary>
    /// 创建通用头部, 显示在需要它的整页界面上
    /// </summary>
    protected void CreateCommonViews()
    {
        GameObject go = Loader.GetViewPrefab(ViewPath.GetViewPath("CommonTop"), transform);
        _commonTop = go.GetComponent<CommonTop>();
        UpdateCommonViews();
    }

    void UpdateCommonViews()
    {
        if (_commonTop == null)
        {
            return;
        }
        ViewController page = null;
        // Dialogs are skipped, so the top bar follows the highest full page beneath them.
        for (int i = _views.Count - 1; i >= 0; i--)
        {
            if (_views[i].MyViewQueue != ViewQueue.DialogView)
            {
                page = _views[i];
                break;
            }
        }
        bool show = page != null && page.MyViewQueue == ViewQueue.NeedCommonView;
        _commonTop.gameObject.SetActiveEx(show);
        if (show)
        {
            // The bar is placed right above that page, so views above the page still cover it.
            _commonTop.transform.SetSiblingIndex(page.transform.GetSiblingIndex() + 1);
        }
    }
    #endregion
}

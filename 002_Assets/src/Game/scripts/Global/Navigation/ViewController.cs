/*
 * Base class for every view. All views share one static NavigateController, which opens, closes
 * and hides them. Subclasses override MyViewQueue, MyAidType and ViewNameStr to describe
 * themselves, and override the empty CheckNetwork and RefreshUI hooks to load and draw data. When
 * a view is destroyed it removes itself from Navigation. SetHided keeps the Hided flag and the
 * GameObject's active state in step.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 所有界面的基类, 由当前场景的 NavigateController 打开/关闭
/// </summary>
public class ViewController : MonoBehaviour
{
    /// <summary>
    /// 当前场景的导航
    /// </summary>
    public static NavigateController Navigation { get; set; }

    /// <summary>
    /// 当前场景的UI相机
    /// </summary>
    public static Camera worldCamera
    {
        // This dereferences Navigation, so it fails if no scene controller has been assigned yet.
        get { return Navigation.UICamera; }
    }

    /// <summary>
    /// 被上层整页界面盖住时为 true
    /// </summary>
    public bool Hided { get; private set; }

    /// <summary>
    /// 界面隐藏时待发送的消息
    /// </summary>
    protected System.Collections.Generic.List<string> _waitSendMsg = new System.Collections.Generic.List<string>();

    /// <summary>
    /// The default is a full page. Dialog views such as MemoryInfoView and MemoryLotteryResultView
    /// override it to DialogView.
    /// </summary>
    public virtual ViewQueue MyViewQueue
    {
        get { return ViewQueue.ViewPage; }
    }

    public virtual AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    /// <summary>
    /// 界面标题
    /// </summary>
    public virtual string ViewNameStr
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// This is the runtime class name, the same string ViewSequence builds from typeof(T).Name when
    /// it opens views by name.
    /// </summary>
    public string ViewName
    {
        get { return GetType().Name; }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDestroy()
    {
        // When no Navigation is set, the view is simply destroyed and nothing is told about it.
        if (Navigation != null)
        {
            Navigation.RemoveView(this);
        }
    }

    /// <summary>
    /// 打开时拉取服务器数据
    /// </summary>
    public virtual void CheckNetwork()
    {
    }

    /// <summary>
    /// 打开或重新显示时刷新
    /// </summary>
    public virtual void RefreshUI()
    {
    }

    public virtual void OnCloseClick()
    {
        OnClose();
    }

    /// <summary>
    /// 关闭本界面
    /// </summary>
    public void OnClose()
    {
        // Closing always goes through Navigation, so it needs a controller to be set.
        Navigation.CloseView(this);
    }

    protected void ShowGo(GameObject go, bool show)
    {
        go.SetActiveEx(show);
    }

    public void OnCloseClickDelay(float delay)
    {
        // Invoke finds the method by its string name, so the overridable OnCloseClick runs after
        // delay seconds. Renaming that method would silently stop this from working.
        Invoke("OnCloseClick", delay);
    }

    internal void SetHided(bool hided)
    {
        Hided = hided;
        // A hidden view's GameObject is deactivated, so its Update and coroutines stop while it is
        // covered.
        gameObject.SetActiveEx(!hided);
    }

    public static void BindTouchHandler(GameObject go, EventTriggerType type, UnityAction<PointerEventData> handler)
    {
        // An existing EventTrigger is reused and one is added only if it is missing. Each call
        // appends a new entry, so binding the same handler twice makes it fire twice.
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = go.AddComponent<EventTrigger>();
        }
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        // The as cast passes null to the handler for event data that is not PointerEventData.
        entry.callback.AddListener(data => handler(data as PointerEventData));
        trigger.triggers.Add(entry);
    }
}

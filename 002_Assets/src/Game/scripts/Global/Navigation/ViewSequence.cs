/*
 * Shows views one after another: a view waits in a FIFO queue until the previous one has closed.
 * AddView enqueues a request and Next opens the head through ViewController.Navigation by type
 * name. OnViewClosed must be called with the closing view so that the next one can open. A single
 * shared instance is created on first use through I. OnSceneStart forgets the view that is showing
 * but keeps the queue, while Clear drops everything.
 */
using System.Collections.Generic;

/// <summary>
/// 依次弹出的界面队列: 前一个关闭后才打开下一个
/// </summary>
public class ViewSequence
{
    /// <summary>
    /// The view is stored by type name rather than by type, so it can be opened through the
    /// name-based OpenViewAsync overload.
    /// </summary>
    class Entry
    {
        public string ViewName;
        public bool HideLast;
        public Callback_Object OnOpened;
        public Callback OnClosed;
    }

    static ViewSequence _instance;
    public static ViewSequence I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ViewSequence();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Holds requests that are not yet open. _current is the request that is open or being opened,
    /// and _currentView is its view once the open has finished.
    /// </summary>
    readonly Queue<Entry> _queue = new Queue<Entry>();
    Entry _current;
    ViewController _currentView;

    /// <summary>
    /// 加入队列, single 为 true 时同一界面已在队列中则不再加入
    /// </summary>
    public void AddView<T>(ViewHideType hideType = ViewHideType.None, Callback_Object onOpened = null, Callback onClosed = null, bool single = false) where T : ViewController
    {
        string viewName = typeof(T).Name;
        if (single)
        {
            // With single set, duplicates are detected by type name against both the current
            // request and every queued one. The first match makes the call a no-op, so the
            // onOpened and onClosed callbacks are dropped.
            if (_current != null && _current.ViewName == viewName)
            {
                return;
            }
            foreach (Entry e in _queue)
            {
                if (e.ViewName == viewName)
                {
                    return;
                }
            }
        }
        _queue.Enqueue(new Entry
        {
            ViewName = viewName,
            HideLast = hideType == ViewHideType.HideTop,
            OnOpened = onOpened,
            OnClosed = onClosed,
        });
        // This tries to open right away. If a view is already showing, the request just waits in
        // the queue.
        Next();
    }

    /// <summary>
    /// 当前没有正在显示的界面时打开下一个
    /// </summary>
    public void Next()
    {
        // With no Navigation set, requests stay queued until something calls Next again, for
        // example OnViewClosed or a later AddView.
        if (_current != null || _queue.Count == 0 || ViewController.Navigation == null)
        {
            return;
        }
        Entry entry = _queue.Dequeue();
        // _current is set before the asynchronous open, so an AddView made while loading only
        // queues its request instead of opening a second view.
        _current = entry;
        ViewController.Navigation.OpenViewAsync(entry.ViewName, entry.HideLast, ret =>
        {
            // _currentView is filled only when the open completes. A close reported before then
            // does not match, because _currentView is still null, and is ignored.
            _currentView = ret as ViewController;
            if (entry.OnOpened != null)
            {
                entry.OnOpened(ret);
            }
        });
    }

    public void OnViewClosed(ViewController view)
    {
        // Closes of views that this sequence did not open are ignored.
        if (_current == null || view != _currentView)
        {
            return;
        }
        Entry entry = _current;
        // Both fields are cleared before OnClosed runs, so an AddView made inside that callback
        // opens straight away. The Next call below then finds _current set and does nothing.
        _current = null;
        _currentView = null;
        if (entry.OnClosed != null)
        {
            entry.OnClosed();
        }
        Next();
    }

    /// <summary>
    /// 新场景开始时, 旧场景中正在显示的界面已不存在
    /// </summary>
    public void OnSceneStart()
    {
        // Queued requests survive the scene change. Because _current is cleared, the next AddView
        // or Next call will open them in the new scene.
        _current = null;
        _currentView = null;
    }

    public void Clear()
    {
        _queue.Clear();
        _current = null;
        _currentView = null;
    }
}

/// <summary>
///	 配置 ClassName: UIMoudlecheckConfig
/// </summary>
public partial class UimodulecheckConfig : ConfigModel<UimodulecheckConfig>
{
	/// <summary>
    /// 编号
    /// </summary>
	public int uiCheckId;
	/// <summary>
    /// 事件字符编号
    /// </summary>
	public string event_name;
	/// <summary>
    /// 描述
    /// </summary>
	public string des;

    public static bool IsNeedCheck = false;

    public static int index = 0;

    public static bool IsCheckOver = false;

    private static float RestTime = 1;

    public static UimodulecheckConfig CurrentCheck;

    public static GuideUIStruct CurrentUI;

    static DeltaTimeUpdate cdr;
    static DeltaTimeUpdate cds;
    static DeltaTimeUpdate cdt;
    static DeltaTimeUpdate cdu;

    public static void Reset()
    {
        IsNeedCheck = false;
        index = 0;
        IsCheckOver = false;
        RestTime = 1;
        CurrentCheck = null;
        CurrentUI = null;
    }

    public static bool IsInit { get; private set; }

    /// <summary>
    /// index starts at 0, so MoveNext moves to row 1. Init then marks the class as initialized and
    /// subscribes Update to LocalTimeManager's delta updates.
    /// </summary>
    public static void Init()
    {
        MoveNext();
        IsInit = true;
        LocalTimeManager.AddDeltaUpdate(Update);
        Utils.Log("CheckInit!");
    }

    /// <summary>
    /// Rows are visited by consecutive IDs, and the first ID with no row ends the sequence by
    /// setting IsCheckOver.
    /// </summary>
    public static void MoveNext()
    {
        index += 1;
        RestTime = 1;
        CurrentCheck = Get(index, false);   
        if (CurrentCheck == null)
        {
            IsCheckOver = true;
            CurrentUI = null;
        }
        else
        {
            CurrentUI = GuideUIStruct.Get(CurrentCheck.event_name);
        }
    }

    /// <summary>
    /// Update unsubscribes itself when the class is not initialized, not needed, or finished.
    /// Because IsNeedCheck starts false, it has to be set true before the first tick.
    /// </summary>
    public static void Update(float unscaledTime)
    {
        if (!IsInit)
        {
            Utils.Log("IsInit!");
            LocalTimeManager.RemoveDeltaUpdate(Update);
            return;
        }
        if (!IsNeedCheck)
        {
            Utils.Log("IsNeedCheck!");
            LocalTimeManager.RemoveDeltaUpdate(Update);
            return;
        }
        if (IsCheckOver)
        {
            Utils.Log("IsCheckOver!");
            LocalTimeManager.RemoveDeltaUpdate(Update);
            return;
        }
        // MoveNext resets RestTime to 1. Once RestTime reaches zero, every later tick sends
        // "CheckModuleFunc" until MoveNext resets it again.
        RestTime -= unscaledTime;
        if (RestTime <= 0)
        {
            Request.SendMessage("CheckModuleFunc", "__");
            
        }
    }

    public static bool IsThisView(ViewController view)
    {
        
        if (CurrentUI == null)
            return false;
        // Compares the view's runtime type name with the ViewName of the current step's UI.
        return view.GetType().ToString() == CurrentUI.ViewName;
    }
}

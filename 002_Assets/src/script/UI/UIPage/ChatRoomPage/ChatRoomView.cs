/// <summary>
/// 留言板的主界面
/// </summary>
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Message-board screen and data source for its board grid. currentState tracks which board's reply
/// panel is open and animates its height, and the grid row sizes follow that height.
/// </summary>
public class ChatRoomView : ViewController, ITableViewDataSource
{
    #region Editor
    public EmoteView EmotePage;
    public GameObject ReplyGo;
    public VELDEBEXInputField TextInput;
    public GameObject ReplyTagGo;
    public GameObject EmoteReadyTag;
    public ChangableTableController Grid;
    public VELDEBEXText PageText;
    public GameObject LastPageTag;
    public GameObject NextPageTag;
    public GameObject NewBoardBtn;
    public RepliedListPage RepliedPage;
    #endregion

    #region Data

    /// <summary>
    /// Chooses what SendToServer does: CreateBoard posts a new board, and ReplyToBoard replies to
    /// _roomModel.SelectedBoard. Cell clicks and OnCreateBoard set it, and UpdateRectSizeOver also
    /// reads it when a fold ends.
    /// </summary>
    private SendMessageType _sendFor;

    /// <summary>
    /// String sends the input text and Emoji sends the selected emote's id. ShowReplyGo and
    /// OnHideEmotePage both reset it to String.
    /// </summary>
    private MessageBoardType _messageType = MessageBoardType.String;
    private ChatRoomTag _tag;
    private List<ChatBoardModel> _models;
    private ChatRoomModel _roomModel;
    /// <summary>
    /// Shared animation state for the reply panel. Update advances it each frame, and
    /// UpdateRectSizeOver reacts when a transition finishes.
    /// </summary>
    private RepliedListState currentState = new RepliedListState();
    private float _aniDuration = 0.3f;

    private VELDEBEXScrollRect _scrollRect;
    #endregion

    #region Override
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.None;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        TextInput.onSelect.AddListener(OnSelectInputField);

        _scrollRect = Grid.GetComponent<VELDEBEXScrollRect>();
        _scrollRect.onBeginDrag.AddListener(OnScrollBeginDrag);
        // The state resizes the reply panel's RectTransform directly. Its width stays at
        // RepliedListPage.StartSize.x (812), and only the height animates.
        currentState.RectView = RepliedPage.GetComponent<RectTransform>();

        currentState.Duration = _aniDuration;
        currentState.Width = RepliedListPage.StartSize.x;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();

        _models = _roomModel.GetCurrentPage();
        Grid.Reload();
        CheckPageState();

        // If the selected board is still on the reloaded page and its panel is open or opening,
        // ShowRepliedList re-attaches the panel to that board's new cell and recomputes the
        // height. In every other case the panel is hidden.
        int index = _models.IndexOf(_roomModel.SelectedBoard);
        if (index >= 0)
        {
            if (currentState.curstate == MessageExtensionState.Ending
               || currentState.curstate == MessageExtensionState.Extending)
            {
                ShowRepliedList();
                return;
            }
        }

        UnityEngineExtensions.SetActiveEx(RepliedPage.gameObject, false);
    }

    void Update()
    {
        // Runs only while a board is tracked (message_id > 0) and time remains. When UpdateSize
        // reports the time is used up, UpdateRectSizeOver handles the finished transition first.
        // The grid then moves the rows around the resized cell using the remaining-time fraction.
        if(currentState.CanUpdate())
        {
            if(!currentState.UpdateSize())
            {
                UpdateRectSizeOver();
            }

            Grid.UpdateCellPoss(currentState.Index, currentState.GetProcess());
        }
    }
    #endregion

    #region Cell Callback
    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        _sendFor = SendMessageType.ReplyToBoard;
        ChatBoardModel model = _models[cell.Index];
        _roomModel.SelectedBoard = model;

        // With no panel open, the clicked board's replies open. Otherwise the open panel folds
        // first, and when the fold ends UpdateRectSizeOver opens the newly selected board if it
        // differs. Clicking the open board again therefore just closes it.
        if (currentState.curstate == MessageExtensionState.None)
        {
            ShowRepliedList();
        }
        else
        {
            HideRepliedList();
        }
    }

    public int OnCellCountGet(TableViewController table)
    {
        return _models.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        // Indices out of range, or a list not yet set, give a zero size.
        if (index < 0 || _models == null || _models.Count <= index)
        {
            return Vector2.zero;
        }

        Vector2 size = Vector2.zero;
        ChatBoardModel model = _models[index];
        // A type outside these three cases keeps a zero base size.
        switch (model.type)
        {
            case MessageBoardType.Emoji:
                size = ChatBoardIcon.EmoteCellSize;
                break;
            case MessageBoardType.String:
                size = ChatBoardIcon.MinCellSize;
                break;
            case MessageBoardType.Cancel:
                size = ChatBoardIcon.NewTipCellSize;
                break;
        }

        // The tracked board's row grows by the panel's current animated height, so it follows the
        // animation frame by frame. For example, a text board with the panel at 200 gets
        // MinCellSize plus 200 in y.
        if(_roomModel.SelectedBoard != null && currentState.message_id == model.message_id)
        {
            size += Vector2.up * currentState.GetCurrentSize().y;
        }

        // The last row on the page gets 60 extra units of height.
        if(_models.Count == index + 1)
        {
            size += Vector2.up * 60;
        }

        return size;
    }

    /// <summary>
    /// Rows always render in the folded layout. An open panel shows only through the row's size and
    /// the RepliedPage moved under it.
    /// </summary>
    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as ChatBoardIcon).SetModel(_models[cell.Index], MessageExtensionState.None);
    }

    #endregion

    #region Btn Click
    /// <summary>
    /// 选择输入框，如果表情页面还在开着，关闭表情页面
    /// </summary>
    void OnSelectInputField(BaseEventData eventData)
    {
        if(_messageType == MessageBoardType.Emoji)
        {
            OnHideEmotePage();
        }
    }

    /// <summary>
    /// Dragging the board grid closes the reply box and the emote page.
    /// </summary>
    void OnScrollBeginDrag(PointerEventData eventData)
    {
        OnHideReplyGo();
    }

    /// <summary>
    /// Must run before the view is shown, because RefreshUI, paging and sending all read
    /// _roomModel. The view starts on the master tag, and the reply tag is offered only for a room
    /// of type Mine.
    /// </summary>
    public void SetChatRoom(ChatRoomModel room)
    {
        _roomModel = room;
        _models = _roomModel.GetCurrentPage();
        _tag = ChatRoomTag.Master;

        UnityEngineExtensions.SetActiveEx(ReplyTagGo, _roomModel.RoomType == ChatRoomType.Mine);
    }

    /// <summary>
    /// 发送按钮
    /// </summary>
    public void SendToServer()
    {
        switch (_sendFor)
        {
            case SendMessageType.CreateBoard:
                CreateNewBoard(); break;
            case SendMessageType.ReplyToBoard:
                ReplyToboard(); break;
        }
    }
    /// <summary>
    /// 创建新留言
    /// </summary>
    void CreateNewBoard()
    {
        // Emote boards send the selected emote's id as text, with 1 as the last argument. Text
        // boards need non-empty input, go through MaskWordTool first and use 2.
        if(_messageType == MessageBoardType.Emoji)
        {
            ChatRoomRequest.CreateChatBoard(_roomModel, EmoteGroupModel.SelectEmote.id.ToString(), 1);
        }
        else
        {
            if(string.IsNullOrEmpty(TextInput.text))
            {
                TextChangedView.AddChangedAndShow(TextConfig.Tr(75));
                return;
            }

            string nstr = MaskWordTool.ReplaceMaskWord(TextInput.text);
            ChatRoomRequest.CreateChatBoard(_roomModel, nstr, 2);
        }
    }

    /// <summary>
    /// Clips the input to the current mode's limit and shows a notice. The limit is 120 characters
    /// for a new board and 70 for a reply, so 130 characters of board text keep their first 120.
    /// </summary>
    public void CheckInputStr(string str)
    {
        string text = TextInput.text;

        switch (_sendFor)
        {
            case SendMessageType.CreateBoard://创建留言 长度120
                if (text.Length > 120)
                {
                    TextInput.text = text.Substring(0, 120);
                    TextChangedView.AddChangedAndShow(TextConfig.Tr(77));
                }
                break;
            case SendMessageType.ReplyToBoard://回复70
                if (text.Length > 70)
                {
                    TextInput.text = text.Substring(0, 70);
                    TextChangedView.AddChangedAndShow(TextConfig.Tr(76));
                }
                break;
        }
    }

    /// <summary>
    /// 回复留言
    /// </summary>
    void ReplyToboard()
    {
        // A board with 50 or more replies takes no more replies. A notice is shown, and the emote
        // page and the input are cleared instead of sending. SelectedBoard must be set.
        if(_roomModel.SelectedBoard.reply_count >= 50)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(84));
            OnHideEmotePage();
            TextInput.text = string.Empty;
            return;
        }

        if (_messageType == MessageBoardType.Emoji)
        {
            ChatRoomRequest.ReplyToChatBoard(_roomModel.SelectedBoard, EmoteGroupModel.SelectEmote.id.ToString(), 1);
        }
        else
        {
            if (string.IsNullOrEmpty(TextInput.text))
            {
                TextChangedView.AddChangedAndShow(TextConfig.Tr(75));
                return;
            }

            string nstr = MaskWordTool.ReplaceMaskWord(TextInput.text);
            ChatRoomRequest.ReplyToChatBoard(_roomModel.SelectedBoard, nstr, 2);
        }
    }
    /// <summary>
    /// 选择表情
    /// </summary>
    public void ChooseEmote()
    {
        // Toggles between emote and text mode based on _messageType.
        if(_messageType == MessageBoardType.Emoji)
        {
            OnHideEmotePage();
        }
        else
        {
            OnShowEmotePage();
        }
    }
    /// <summary>
    /// 取消按钮
    /// </summary>
    public void OnHideReplyGo()
    {
        // Leaves the typed text in place; ShowReplyGo is what clears it.
        OnHideEmotePage();

        UnityEngineExtensions.SetActiveEx(ReplyGo, false);
    }

    void ShowReplyGo()
    {
        // Every opening of the reply box starts in text mode with empty input.
        _messageType = MessageBoardType.String;
        UnityEngineExtensions.SetActiveEx(ReplyGo, true);

        TextInput.text = string.Empty;
    }
    /// <summary>
    /// 取消选择表情的界面
    /// </summary>
    public void OnHideEmotePage()
    {
        _messageType = MessageBoardType.String;
        UnityEngineExtensions.SetActiveEx(EmoteReadyTag, false);
        UnityEngineExtensions.SetActiveEx(EmotePage.gameObject, false);
    }
    /// <summary>
    /// 显示表情页面
    /// </summary>
    public void OnShowEmotePage()
    {
        //切换到表情模式下
        _messageType = MessageBoardType.Emoji;
        EmoteGroupModel.ResetData();
        UnityEngineExtensions.SetActiveEx(EmoteReadyTag, true);
        UnityEngineExtensions.SetActiveEx(EmotePage.gameObject, true);
        EmotePage.RefreshUI();
    }

    public void OnLastPage()
    {
        OnHideReplyGo();

        // Only moves the model's page index and requests that page for the room type. The grid
        // itself is not reloaded here.
        _roomModel.SetCurrentPage(_roomModel.GetPageIndex() - 1);
        GetCurrentPage();
    }

    public void OnNextPage()
    {
        OnHideReplyGo();

        _roomModel.SetCurrentPage(_roomModel.GetPageIndex() + 1);
        GetCurrentPage();
    }

    void GetCurrentPage()
    {
        // Each room type has its own request; a type not listed sends nothing.
        switch (_roomModel.RoomType)
        {
            case ChatRoomType.Mine:
                ChatRoomRequest.GetChatMasterBoard(_roomModel, null);
                break;
            case ChatRoomType.Replid:
                ChatRoomRequest.GetChatReplyBoard(_roomModel, null);
                break;
            case ChatRoomType.Other:
                ChatRoomRequest.GetOthersChatMasterBoard(_roomModel);
                break;
        }
    }
    /// <summary>
    /// 创建新的留言
    /// </summary>
    public void OnCreateBoard()
    {
        // If a reply panel is open it folds first. UpdateRectSizeOver then opens the reply box
        // once the fold ends, because _sendFor is now CreateBoard.
        _sendFor = SendMessageType.CreateBoard;
        if(currentState.curstate == MessageExtensionState.None)
        {
            ShowReplyGo();
        }
        else
        {
            HideRepliedList();
        }
    }
    #endregion

    #region Inner Func
    void CheckPageState()
    {
        // Page numbers are shown 1-based, so index 0 reads "1". The previous-page marker follows
        // GetBeginIndex, not the page index.
        PageText.text = (_roomModel.GetPageIndex() + 1).ToString();
        UnityEngineExtensions.SetActiveEx(LastPageTag, _roomModel.GetBeginIndex() > 0);
        UnityEngineExtensions.SetActiveEx(NextPageTag, !_roomModel.IsEndPage());
    }

    #endregion

    #region NetMessage

    /// <summary>
    /// 创建留言的回调
    /// </summary>
    public void __Message_MessageBoard()
    {
        // Clearing the selection before RefreshUI means no row matches it, so the reply panel is
        // hidden and the grid starts from the top.
        _roomModel.SelectedBoard = null;
        Grid.SetToTop();
        RefreshUI();
    }

    /// <summary>
    /// 相距其他人的留言板的回调
    /// </summary>
    public void __Message_LeaveBoard()
    {
        _roomModel.SelectedBoard = null;
        Grid.SetToTop();
        RefreshUI();
    }

    /// <summary>
    /// 访问其他人的留言板的回调
    /// </summary>
    public void __Message_TaMessageBoard()
    {
        _roomModel.SelectedBoard = null;
        Grid.SetToTop();
        RefreshUI();
    }

    /// <summary>
    /// 在自己的留言板上留言/挑战 的返回
    /// </summary>
    public void __Message_LeaveMessage()
    {
        OnHideReplyGo();
        RefreshUI();
    }

    /// <summary>
    /// 删除其他人的留言
    /// </summary>
    public void __Message_DelMessage()
    {
        OnHideReplyGo();
        RefreshUI();
    }

    /// <summary>
    /// 回复留言 返回
    /// </summary>
    public void __Message_Reply()
    {
        // Reopens the selected board's panel after the refresh, so its height is recomputed from
        // the board's current reply list.
        OnHideReplyGo();
        RefreshUI();
        ShowRepliedList();
    }

    void OnCellClickReply(object o)
    {
        // Expects the row index boxed as an int; any other type fails the cast.
        int index = (int)o;
        _sendFor = SendMessageType.ReplyToBoard;
        _roomModel.SelectedBoard = _models[index];
        ShowReplyGo();
    }
    #endregion

    #region ChatTag


    
    public void OnCliclMasterTag()
    {
        // Acts only on a real tag change. It swaps to the shared room model for this tag, clears
        // the selection and collapses the panel state without animation, then requests that
        // model's current page.
        if(_tag != ChatRoomTag.Master)
        {
            _roomModel = ChatRoomModel.GetInstance(ChatRoomType.Mine);
            _tag = ChatRoomTag.Master;
            UnityEngineExtensions.SetActiveEx(NewBoardBtn, true);
            _roomModel.SelectedBoard = null;
            currentState.SetDefault();
            GetCurrentPage();
        }
    }

    public void OnClickReplyTag()
    {
        if (_tag != ChatRoomTag.Replied)
        {
            // Same switch for the replied tab, with the new-board button hidden.
            _tag = ChatRoomTag.Replied;
            _roomModel = ChatRoomModel.GetInstance(ChatRoomType.Replid);
            UnityEngineExtensions.SetActiveEx(NewBoardBtn, false);
            _roomModel.SelectedBoard = null;
            currentState.SetDefault();
            GetCurrentPage();
        }
    }
    #endregion

    public void HideRepliedList()
    {
        // Stops scroll inertia so rows don't drift while the panel folds.
        _scrollRect.StopMovement();

        // Starts a fold from the panel's present height toward zero. When it ends, Update calls
        // UpdateRectSizeOver in the None state.
        currentState.ResetData(0, MessageExtensionState.Folding, MessageExtensionState.None);
        OnHideReplyGo();
        Utils.Log("Folding");

        // With replies, the grid stays locked until the fold ends. With none, UpdateRectSizeOver
        // runs now, which only keeps scrolling enabled; the fold still completes through Update.
        if (currentState.model.RepliedList.Count > 0)
        {
            Grid.SetScrollTouchable(false);
        }
        else
        {
            UpdateRectSizeOver();
        }
    }

    public void ShowRepliedList()
    {
        // Replies are not loaded yet: a request is sent and nothing else changes here.
        if(_roomModel.SelectedBoard.RepliedList == null)
        {
            ChatRoomRequest.GetChatBoardRepliedList(_roomModel.SelectedBoard);
            return;
        }

        List<ChatBoardModel> repliedList = _roomModel.SelectedBoard.RepliedList;
        float height = 0;
        _scrollRect.StopMovement();
        int index = _models.IndexOf(_roomModel.SelectedBoard);

        if (repliedList.Count > 0)
        {
            UnityEngineExtensions.SetActiveEx(RepliedPage.gameObject, true);

            var _cell = Grid.GetCell(index, true) as ChatBoardIcon;
            RectTransform pageTrans = RepliedPage.GetComponent<RectTransform>();
            // The panel is moved under the selected row's RepliedPar so that it moves with that
            // row.
            pageTrans.SetParent(_cell.RepliedPar);
            pageTrans.anchoredPosition = Vector2.zero;

            // The row's own height in the open layout is passed as HeightReduce, so the panel is
            // capped at 610 minus that. The returned height includes 20 units of padding.
            Vector2 cellSize = ChatBoardIcon.GetCellSize(_roomModel.SelectedBoard, MessageExtensionState.Ending);
            height = RepliedPage.SetModel(_roomModel.SelectedBoard, cellSize.y);
            RepliedPage.RefreshUI();
        }
        else
        {
            // No replies: if the panel still shows some height it folds instead. Otherwise the
            // panel stays hidden and the reply box opens at once.
            if (currentState.GetCurrentSize().y > 0)
            {
                HideRepliedList();
                return;
            }

            UnityEngineExtensions.SetActiveEx(RepliedPage.gameObject, false);
            ShowReplyGo();
        }

        // Tracking these makes CanUpdate true, lets OnCellSizeGet grow the right row and gives
        // Update the row index.
        currentState.message_id = _roomModel.SelectedBoard.message_id;
        currentState.model = _roomModel.SelectedBoard;
        currentState.Index = index;

        //在执行的话继续执行
        if(currentState.curstate == MessageExtensionState.Ending
            || currentState.curstate == MessageExtensionState.Extending)
        {
            // Already open or opening: the panel animates from its present height to the new one,
            // and nextState becomes None so no reply box opens at the end. From closed it starts
            // at zero, and reaching Ending opens the reply box. Height 0 from 0 ends at once
            // without animating.
            currentState.ResetData(height, MessageExtensionState.Extending, MessageExtensionState.Ending);
        }
        else
        {
            currentState.ResetData(height, MessageExtensionState.None, MessageExtensionState.Ending);
        }
        Utils.Log("Extending");

        if(height > 0)
        {
            // Scrolling stays locked while the panel grows; UpdateRectSizeOver unlocks it.
            Grid.SetScrollTouchable(false);
        }
        else
        {
            Grid.SetScrollTouchable(true);
        }
    }

    public void UpdateRectSizeOver()
    {
        switch (currentState.curstate)
        {
            // A fold finished: the panel is hidden and message_id is cleared, which stops Update.
            // The pending action then runs, either the reply box for a new board or the panel of a
            // newly clicked board if it differs from the one just folded.
            case MessageExtensionState.None:
                UnityEngineExtensions.SetActiveEx(RepliedPage.gameObject, false);
                currentState.message_id = 0;
                if (_sendFor == SendMessageType.CreateBoard)
                {
                    ShowReplyGo();
                }
                else if (_sendFor == SendMessageType.ReplyToBoard // 点击回复
                    && currentState.model.message_id != _roomModel.SelectedBoard.message_id)  //点击了其他的回复
                {
                    ShowRepliedList();
                }
                break;
            case MessageExtensionState.Extending:
                break;
            // An opening finished. The reply box opens only if the opening began from closed,
            // which ResetData marks by leaving nextState as Ending.
            case MessageExtensionState.Ending:
                if(currentState.nextState != MessageExtensionState.None)
                {
                    ShowReplyGo();
                }
                break;
            case MessageExtensionState.Folding:
                break;
        }

        // Every finished transition re-enables grid scrolling.
        Grid.SetScrollTouchable(true);
    }
}

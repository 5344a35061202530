/*
 * Shows a paged board of messages and, once one is picked, that message's replies, feeding a table
 * view through the ITableViewDataSource callbacks at the end. The view switches between two modes,
 * and `_model.SelectedMessage` being null or set tells most handlers which mode is active.
 * MoveToComment slides the content left and the tab header down, then SwitchToComment empties the
 * list to wait for replies; MoveToMessage reverses both. `isMove` blocks input while a tween runs.
 * Requests go out through MessageBoardRequest, and the `__message_*` methods reload the list from
 * the shared static models, using `getDataReady` and `isInTheBack` to carry state from a request
 * to its handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class MessageBoardView : ViewController, ITableViewDataSource
{
    public VFreeListController Table;
    public InputField inputField;
    public VELDEBEXButton backBtn;
    public Transform tabParent;
    public VELDEBEXScrollRect scrollRect;
    public Text upSlideText;
    public Text downSlideText;
    public Text noMessageText;
    public PageIndex page;
    public TabHeader tab;
    [HideInInspector]
    public bool isMove;
    /// <summary>
    /// Distance in local units that the content must be dragged past a viewport edge, in comment
    /// mode, before OnEndDrag asks for the replies again.
    /// </summary>
    public int refreshThreshold = 100;

    /// <summary>
    /// -1 means the next RefreshList scrolls to the top. MoveToMessage sets it to the row of the
    /// message the user is leaving, and RefreshList uses it once and then resets it.
    /// </summary>
    private int moveToIndex = -1;
    /// <summary>
    /// Index 0 is the board tab, 1 the footmark tab and 2 comment mode, matching OnTabChange and
    /// SwitchToComment.
    /// </summary>
    private Vector2[] m_tableSize = new[]{
        new Vector2(1020f, 425f),
        new Vector2(1020f, 475f),
        new Vector2(1020f, 535f)};

    /// <summary>
    /// Anchored position of the page control for tab 0 and tab 1.
    /// </summary>
    private Vector2[] m_pagePos = new[]{
        new Vector2(0f, 120f),
        new Vector2(0f, 65f)};

    private float m_leftShiftDis = 1300f;
    private float m_downShiftDis = 60f;
    private float m_moveDuration = 0.5f;

    /// <summary>
    /// Cleared when a reply request goes out and set by __message_Reply. If the replies come back
    /// during the slide, SwitchToComment shows them at the end of it. Otherwise __message_Reply
    /// fills the list when they arrive.
    /// </summary>
    private bool getDataReady;
    /// <summary>
    /// Set by Back, so the next board or footmark handler runs the slide back via MoveToMessage
    /// instead of a plain SetModel.
    /// </summary>
    private bool isInTheBack;
    private MessageBoardModel _model;
    private List<MessageModel> messageList;

    /// 进入跳转
    private Vector3 tabParentPos;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.NeedCommonView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.Top; }
    }

    /// <summary>
    /// The title depends on three cases: no model yet, a board owned by the current player, or
    /// another user's board (that user's name plus a suffix).
    /// </summary>
    public override string ViewNameStr
    {
        get
        {
            if (_model == null)
                return "#$1b60f3d0$#";
            else if (_model.user.uid == PlayerModel.user_id)
                return "#$567509ed$#";
            else
                return _model.user.name + "#$29d39f4$#";
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // The listener is removed again in OnDestroy.
        scrollRect.onEndnDrag.AddListener(OnEndDrag);

        /// 进入跳转
        tabParentPos = tabParent.localPosition;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        scrollRect.onEndnDrag.RemoveListener(OnEndDrag);
        /// 重置model
        if (enabled)
        {
            // Runs only while the component is enabled.
            MessageBoardModel.Reset(false);
        }
    }

    /// 进入跳转
    public void ReloadView(MessageBoardModel model)
    {
        // SetModel comes first so the later calls read the new model. SwitchToMessage restores the
        // message-mode widgets, and resetting tabParent to the position captured in Awake undoes
        // any downward shift left by MoveToComment.
        SetModel(model);
        tab.OnHeadClick(0);
        SwitchToMessage();
        tabParent.localPosition = tabParentPos;
        RefreshUI();
    }

    public void SetModel(MessageBoardModel model)
    {
        _model = model;
        SetMessageList(_model.GetMessageList());
    }

    /// <summary>
    /// Copies the entries into the view's own list, then sets the empty-state text. With no
    /// selection, an empty board shows text 11800004, an empty footmark shows 11800005, and the
    /// page control is hidden. In comment mode, empty shows 11800006, and a non-empty list shows
    /// the slide hint at both ends.
    /// </summary>
    private void SetMessageList(List<MessageModel> list)
    {
        if (messageList == null)
            messageList = new List<MessageModel>(list);
        else
        {
            messageList.Clear();
            messageList.AddRange(list);
        }
        if (messageList.Count == 0)
        {
            noMessageText.gameObject.SetActiveEx(true);
            upSlideText.text = downSlideText.text = string.Empty;
            if (_model.SelectedMessage == null)
            {
                page.gameObject.SetActiveEx(false);
                if (_model == MessageBoardModel.LeaveMessage)
                    noMessageText.text = TextConfig.Tr(11800004);
                else if (_model == MessageBoardModel.Footmark)
                    noMessageText.text = TextConfig.Tr(11800005);
            }
            else
                noMessageText.text = TextConfig.Tr(11800006);
        }
        else
        {
            noMessageText.gameObject.SetActiveEx(false);
            if (_model.SelectedMessage == null)
            {
                page.gameObject.SetActiveEx(true);
                upSlideText.text = downSlideText.text = string.Empty;
            }
            else
                upSlideText.text = downSlideText.text = "#$b5ebcefd$#";
        }
        RefreshList();
    }

    /// <summary>
    /// Scrolls to the remembered row once, then forgets it. The page label is 1-based, so a
    /// pageIndex of 0 with pageMax 3 shows page 1 of 3.
    /// </summary>
    private void RefreshList()
    {
        Table.Reload();
        if (moveToIndex < 0)
            Table.MoveToTop();
        else
        {
            Table.MoveToIndex(moveToIndex);
            moveToIndex = -1;
        }
        if (_model.SelectedMessage == null)
            page.SetPageShow(_model.pageIndex + 1, _model.pageMax);
    }

    /// <summary>
    /// Acts only in comment mode. The viewport's bottom and top edges come from corners 0 and 1.
    /// The content's edges are shifted by its localPosition.y. For example, with viewMax 200 and a
    /// content top at posY 0 plus max 80, the gap is 120, which is over 100 and triggers a reload.
    /// The second test catches the content bottom pulled above the viewport bottom.
    /// </summary>
    private void OnEndDrag(PointerEventData data)
    {
        if (isMove)
            return;
        if (messageList.Count == 0)
            return;
        if (_model.SelectedMessage == null)
            return;
        else
        {
            Vector3[] corners = new Vector3[4];
            scrollRect.viewport.GetLocalCorners(corners);
            float viewMax = corners[1].y;
            float viewMin = corners[0].y;
            scrollRect.content.GetLocalCorners(corners);

            float max = corners[1].y;
            float min = corners[0].y;

            float posY = scrollRect.content.localPosition.y;

            if (viewMax - (posY + max) > refreshThreshold)
                MessageBoardRequest.GetRepliedList(_model.SelectedMessage);
            else if (posY + min - viewMin > refreshThreshold)
                MessageBoardRequest.GetRepliedList(_model.SelectedMessage);
        }
    }

    /// <summary>
    /// pageNum is 1-based and pageIndex is 0-based. The page moves by one step whatever the
    /// distance, so pageIndex 2 with pageNum 5 calls NextPage once.
    /// </summary>
    public void OnPageChange(int pageNum)
    {
        if (isMove)
            return;
        if (_model.SelectedMessage != null)
            return;
        if (pageNum - 1 < _model.pageIndex)
            _model.PreviousPage();
        else if (pageNum - 1 > _model.pageIndex)
            _model.NextPage();
    }

    /// <summary>
    /// Ignored in comment mode. Tab 0 asks for the board again only when the footmark model is
    /// current. Tab 1 always asks for the current player's footmarks.
    /// </summary>
    public void OnTabChange(int index, GameObject tabObj)
    {
        if (isMove)
            return;
        if (_model.SelectedMessage != null)
            return;
        /// 留言板
        if (index == 0)
        {
            inputField.gameObject.SetActiveEx(true);
            page.Rect().anchoredPosition = m_pagePos[0];
            Table.Rect().sizeDelta = m_tableSize[0];
            if (_model == MessageBoardModel.Footmark)
                MessageBoardModel.LeaveMessage.GetData(MessageBoardModel.LeaveMessage.user);
        }
        /// 足迹
        else if (index == 1)
        {
            inputField.gameObject.SetActiveEx(false);
            page.Rect().anchoredPosition = m_pagePos[1];
            Table.Rect().sizeDelta = m_tableSize[1];
            MessageBoardModel.Footmark.GetData(UserStruct.GetFromPlayerModel());
        }
    }

    /// <summary>
    /// Enforces a 10-second cooldown measured in unscaled time. With no selection, only the
    /// LeaveMessage board posts, but the input is cleared either way. With a selection, the text
    /// replies to the selected comment if there is one, otherwise to the message. Especial entries
    /// are refused. Empty input is left untouched.
    /// </summary>
    public void LeaveMessage()
    {
        if (isMove)
            return;
        if (Time.unscaledTime - MessageBoardModel.lastMessageTime < 10f)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200068));
            return;
        }

        if (_model.SelectedMessage == null)
        {
            if (_model == MessageBoardModel.LeaveMessage &&
                !string.IsNullOrEmpty(inputField.text))
                MessageBoardRequest.LeaveMessage(_model, MaskWordTool.ReplaceMaskWord(inputField.text), MessageModel.MessageType.String);

            inputField.text = string.Empty;
            return;
        }

        if (!string.IsNullOrEmpty(inputField.text))
        {
            if (_model.SelectedMessage.selectComment == null)
            {
                if (_model.SelectedMessage.type == MessageModel.MessageType.Especial)
                {
                    TextChangedView.AddChangedAndShow(TextConfig.Tr(10200075));
                    return;
                }
                else
                    MessageBoardRequest.ReplyMessage(_model.SelectedMessage, MaskWordTool.ReplaceMaskWord(inputField.text), MessageModel.MessageType.String);
            }
            else
            {
                if (_model.SelectedMessage.selectComment.type == MessageModel.MessageType.Especial)
                {
                    TextChangedView.AddChangedAndShow(TextConfig.Tr(10200076));
                    return;
                }
                else
                    MessageBoardRequest.ReplyComment(_model.SelectedMessage, 
                                                     _model.SelectedMessage.selectComment.message_id, 
                                                     MaskWordTool.ReplaceMaskWord(inputField.text), 
                                                     MessageModel.MessageType.String);
            }

            inputField.text = string.Empty;
        }
    }

    /// <summary>
    /// After this, SelectedMessage is null, which puts every handler back in message mode.
    /// </summary>
    private void Reset()
    {
        if (MessageListCell.lastSelectCell)
        {
            MessageListCell.lastSelectCell.HideSelectObj();
            MessageListCell.lastSelectCell = null;
        }
        if (_model != null && _model.SelectedMessage != null)
        {
            _model.SelectedMessage.selectComment = null;
            _model.SelectedMessage = null;
        }
    }

    /// <summary>
    /// Only the content tween's completion calls SwitchToComment, which clears isMove. The header
    /// tween runs beside it for the same duration.
    /// </summary>
    private void MoveToComment()
    {
        isMove = true;
        /// 列表向左移
        Vector3 pos = scrollRect.content.localPosition;
        pos.x = -m_leftShiftDis;
        scrollRect.content.DOLocalMove(pos, m_moveDuration).onComplete = SwitchToComment;
        /// TapHead向下移动
        pos = tabParent.localPosition;
        pos.y -= m_downShiftDis;
        tabParent.DOLocalMove(pos, m_moveDuration);
    }

    /// <summary>
    /// Only sets a flag and asks for the current page again. The handler that receives the page
    /// performs the slide back.
    /// </summary>
    public void Back()
    {
        if (isMove)
            return;
        if (_model.SelectedMessage == null)
            return;
        isInTheBack = true;
        _model.CurrPage();
    }

    /// <summary>
    /// The content jumps to the left edge before the reload so the list slides in from there. The
    /// row is looked up before Reset, because Reset nulls SelectedMessage. If the message is gone,
    /// FindIndex gives -1, which scrolls to the top. SetModel runs after Reset so SetMessageList
    /// takes the message-mode branch.
    /// </summary>
    private void MoveToMessage()
    {
        RectTransform rt = Table.Rect();
        if (_model == MessageBoardModel.Footmark)
            rt.sizeDelta = m_tableSize[1];
        else
            rt.sizeDelta = m_tableSize[0];

        Vector3 pos = scrollRect.content.localPosition;
        pos.x = -m_leftShiftDis;
        scrollRect.content.localPosition = pos;
        moveToIndex = _model.GetMessageList().FindIndex(m => m.message_id == _model.SelectedMessage.message_id);

        Reset();
        SetModel(_model);
        isMove = true;
        /// 列表向右移
        pos = scrollRect.content.localPosition;
        pos.x = 0;
        scrollRect.content.DOLocalMove(pos, m_moveDuration).onComplete = SwitchToMessage;
        /// TabHead向上移动
        pos = tabParent.localPosition;
        pos.y += m_downShiftDis;
        tabParent.DOLocalMove(pos, m_moveDuration);
    }

    /// <summary>
    /// Clearing and reloading first removes the old messages from view. Then the table grows to the
    /// comment size and the content snaps back to x 0.
    /// </summary>
    private void SwitchToComment()
    {
        messageList.Clear();
        Table.Reload();
        RectTransform rt = Table.Rect();
        rt.sizeDelta = m_tableSize[2];

        Vector3 pos = scrollRect.content.localPosition;
        pos.x = 0f;
        scrollRect.content.localPosition = pos;
        inputField.gameObject.SetActiveEx(true);
        (inputField.placeholder as Text).text = TextConfig.Tr(10200070);
        backBtn.gameObject.SetActiveEx(true);
        page.gameObject.SetActiveEx(false);
        isMove = false;

        if (getDataReady)
            SetMessageList(_model.SelectedMessage.RepliedList);
    }

    /// <summary>
    /// Hides the input only on the footmark model. On the board, it stays as SwitchToComment left
    /// it.
    /// </summary>
    private void SwitchToMessage()
    {
        if (_model == MessageBoardModel.Footmark)
            inputField.gameObject.SetActiveEx(false);
        (inputField.placeholder as Text).text = TextConfig.Tr(10200071);
        backBtn.gameObject.SetActiveEx(false);
        page.gameObject.SetActiveEx(true);
        isMove = false;
    }

    /// <summary>
    /// A locked emote group stops the send. The user sees the unlock condition, or a purchase offer
    /// if the group has a cost. For a top-level message, it is selected, a reply carrying its
    /// content and type is sent, and the view slides to comments. For a comment, the view slides
    /// only when that comment is its parent's newest, and the reply to the parent goes out in both
    /// cases.
    /// </summary>
    public void AddOne(MessageModel model)
    {
        if (isMove)
            return;

        if (model.type == MessageModel.MessageType.Emoji)
        {
            EmoteGroupModel groupModel = EmoteGroupModel.GetByGroupId(model.emoteConfig.item_id);
            if (!groupModel.isOpen)
            {
                if (groupModel.config.EmoteCost.Unit == null)
                {
                    string content = groupModel.config.EmoteCondition.Unit.GetConditionDes();
                    AlertHelper.Open(TextConfig.Tr(10102030, content));
                }
                else
                    BuyEmote(groupModel);
                return;
            }
        }

        if (Time.unscaledTime - MessageBoardModel.lastMessageTime < 10f)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200068));
            return;
        }

        if (model.parent == null)
        {
            if (model.type == MessageModel.MessageType.Especial)
                TextChangedView.AddChangedAndShow(TextConfig.Tr(10200075));
            else
            {
                getDataReady = false;
                _model.SelectedMessage = model;
                MessageBoardRequest.ReplyMessage(model, model.message, model.type);
                MoveToComment();
            }
        }
        else
        {
            if (model.type == MessageModel.MessageType.Especial)
                TextChangedView.AddChangedAndShow(TextConfig.Tr(10200076));
            else
            {
                if (model == model.parent.newestComment)
                {
                    _model.SelectedMessage = model.parent;
                    MoveToComment();
                }
                getDataReady = false;
                MessageBoardRequest.ReplyComment(model.parent, model.message_id, model.message, model.type);
            }
        }
    }

    /// <summary>
    /// A top-level message gets two texts joined by a blank line. The flag is set before the
    /// request so __message_Reply reloads the whole model instead of the reply list.
    /// </summary>
    public void Delete(MessageModel model)
    {
        if (isMove)
            return;
        string sb = model.parent == null ?
                    TextConfig.Tr(10102026) + "\n\n" + TextConfig.Tr(10102032) :
                    TextConfig.Tr(10102027);
        string BtnStr = TextConfig.Tr(10200072);
        AlertHelper.Ask(sb, TextAnchor.MiddleCenter, () =>
        {
            if (model.parent == null)
                MessageBoardRequest.DelMessage(_model, null, model.message_id);
            else
            {
                /// 删除的如果是最新评论
                MessageBoardRequest.delNewestComment = model.parent != null && model.parent.newestComment == model;
                MessageBoardRequest.DelMessage(null, model.parent, model.message_id);
            }
        }, null, BtnStr);
    }

    public void OpenEmote()
    {
        MessageBoardRequest.EmoteTrace();
    }

    /// <summary>
    /// Shows the group's cost and sends the purchase request only when the user confirms.
    /// </summary>
    private void BuyEmote(EmoteGroupModel groupModel)
    {
        Cost cost = groupModel.config.EmoteCost;
        AlertHelper.OpenUsedCost(TextConfig.Tr(10101028),
                                 TextConfig.Tr(10102029),
                                 cost, () => MessageBoardRequest.BuyEmote(groupModel));
    }

    #region ScrollList
    /// <summary>
    /// A top-level, non-Especial message opens its comments. A comment toggles its selection, and
    /// the placeholder names its author while it is selected.
    /// </summary>
    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        if (isMove)
            return;
        MessageModel model = messageList[cell.Index];
        if (model.parent == null)
        {
            if (model.type == MessageModel.MessageType.Especial)
                return;
            getDataReady = false;
            _model.SelectedMessage = model;
            MessageBoardRequest.GetRepliedList(model);
            MoveToComment();
        }
        else
        {
            MessageListCell listCell = cell as MessageListCell;
            if (listCell.ChangeSelect())
                (inputField.placeholder as Text).text = TextConfig.Tr(11800002, model.fromUser.name);
            else
                (inputField.placeholder as Text).text = TextConfig.Tr(10200070);
        }
    }

    public int OnCellCountGet(TableViewController table)
    {
        return messageList.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    /// <summary>
    /// Rows that carry a newest comment get the taller size.
    /// </summary>
    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        if (messageList == null)
            return Vector2.zero;
        if (messageList[index].newestComment == null)
            return MessageListCell.cellSize;
        else
            return MessageListCell.cellSizeExtra;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as MessageListCell).SetModel(messageList[cell.Index]);
    }
    #endregion

    /// <summary>
    /// Skipped while disabled or until the board data is complete.
    /// </summary>
    private void __message_MessageBoard()
    {
        if (!enabled) return;
        if (!MessageBoardModel.LeaveMessage.IsUpdateDataComplete)
            return;
        if (isInTheBack)
        {
            isInTheBack = false;
            MoveToMessage();
        }
        else
            SetModel(MessageBoardModel.LeaveMessage);
    }
    /// <summary>
    /// Same handling as __message_MessageBoard.
    /// </summary>
    private void __message_TaMessageBoard()
    {
        if (!enabled) return;
        if (!MessageBoardModel.LeaveMessage.IsUpdateDataComplete)
            return;
        if (isInTheBack)
        {
            isInTheBack = false;
            MoveToMessage();
        }
        else
            SetModel(MessageBoardModel.LeaveMessage);
    }

    private void Error_message_TaMessageBoard()
    {
        // Re-enables the view so later handlers run, then restores the model.
        enabled = true;
        MessageBoardModel.Restore();
    }

    /// <summary>
    /// Skipped while getRepliedByMainMessage is 0 or more, leaving that case to __message_Reply.
    /// </summary>
    private void __message_LeaveBoard()
    {
        if (!MessageBoardModel.Footmark.IsUpdateDataComplete)
            return;
        if (MessageBoardRequest.getRepliedByMainMessage >= 0)
            return;
        if (isInTheBack)
        {
            isInTheBack = false;
            MoveToMessage();
        }
        else
            SetModel(MessageBoardModel.Footmark);
    }

    /// <summary>
    /// When the counter is exactly 0, it is reset to -1. If the footmark page is now empty and is
    /// not the first page, the view steps back one page, for example after removing the last item
    /// on page 3. A newest-comment deletion reloads the current model. Otherwise the replies are
    /// ready, and they are shown now unless a slide is running.
    /// </summary>
    private void __message_Reply()
    {
        if (MessageBoardRequest.getRepliedByMainMessage >= 0)
        {
            if (MessageBoardRequest.getRepliedByMainMessage == 0)
            {
                MessageBoardRequest.getRepliedByMainMessage = -1;
                if (MessageBoardModel.Footmark.GetMessageList().Count == 0 &&
                    MessageBoardModel.Footmark.pageIndex > 0)
                    MessageBoardModel.Footmark.PreviousPage();
                else if (isInTheBack)
                {
                    isInTheBack = false;
                    MoveToMessage();
                }
                else
                    SetModel(MessageBoardModel.Footmark);
            }
        }
        else if (MessageBoardRequest.delNewestComment)
        {
            MessageBoardRequest.delNewestComment = false;
            SetModel(_model);
        }
        else
        {
            getDataReady = true;
            if (!isMove)
                SetMessageList(_model.SelectedMessage.RepliedList);
        }
    }

    private void __message_EmoteTrace()
    {
        // Opens the emote view without waiting for it to load.
        ViewController.Navigation.OpenViewAsync<EmoteView>();
    }

    private void __message_BuyEmote()
    {
        TextChangedView.AddChangedAndShow(TextConfig.Tr(10200020));
    }
}

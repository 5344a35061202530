/// <summary>
/// 留言板-留言的Cell
/// </summary>
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out one message-board row in a table view, where MessageExtensionState is read only as None
/// versus any other value, every non-None value counting as expanded. A caller binds a model and
/// state through SetModel, which shows the tip or the message objects by message type, then sizes
/// the background, places the delete and reply buttons and fills the shared fields. GetCellSize
/// applies the same size rules statically, so the table can size rows before binding a cell, and
/// GetText shortens collapsed text to match. The button handlers act on the bound model.
/// </summary>
public enum MessageExtensionState
{
    None,               //没有展开
    Extending,          //正在展开
    Ending,             //展开结束
    Folding             //正在折叠
}

public class ChatBoardIcon : TableViewCell
{
    #region Static Strings
    /// <summary>
    /// Widths are all 880; heights are 160 for short or collapsed text, 210 for fully expanded
    /// text, 240 for emoji and 50 for the tip row, and GetTextVector2 can also return a 185 height
    /// halfway between min and max.
    /// </summary>
    public static Vector2 MinCellSize = new Vector2(880, 160);
    public static Vector2 MaxCellSize = new Vector2(880, 210);
    public static Vector2 EmoteCellSize = new Vector2(880, 240);
    public static Vector2 NewTipCellSize = new Vector2(880, 50);


    public static int TextColumnHeight = 25;            //多一行的高度
    /// <summary>
    /// The product with OriginColumnCount, 60 characters, is the text that fits the base height;
    /// both GetTextVector2 and GetText use it as their threshold.
    /// </summary>
    public static int TextRowCount = 30;                //多一行的字符
    public static int OriginColumnCount = 2;            //基础行数
    #endregion


    #region Editor

    public GameObject MessageGo;                    //留言信息
    public RectTransform BGTrans;                   //背景
    public UIImage HeadIcon;                          //人物头像
    public VELDEBEXText UserName;                        //人物名称
    public VELDEBEXText Message;                         //留言内容
    public VELDEBEXText MessageTime;                     //留言时间
    public VELDEBEXText RepliedCount;                    //回复数量
    public EmoteIcon EmoIcon;                       //表情
    public GameObject NewTipGo;                     //新消息的提示
    public RectTransform RepliedPar;                //回复列表
    public RectTransform DelTrans;                  //删除按钮
    public RectTransform ReplyTrans;                //留言按钮
    public GameObject NewReplyTag;                  //新的回复
    #endregion

    #region Data
    private ChatBoardModel _model;                      //数据
    private MessageExtensionState _state;               //显示的提示

    /// <summary>
    /// Base anchored positions of the delete and reply buttons, pushed apart vertically as the
    /// background grows; _middleVector2 is where reply sits when delete is hidden.
    /// </summary>
    private Vector2 _delVector2 = new Vector2(370f, 25);
    private Vector2 _replyVector2 = new Vector2(370f, -35);
    private Vector2 _middleVector2 = new Vector2(370, -10);
    #endregion

    /// <summary>
    /// 设置留言板的数据
    /// </summary>
    public void SetModel(ChatBoardModel model, MessageExtensionState state)
    {
        // Stored first because every format method below reads _model and _state.
        _model = model;
        _state = state;

        switch (_model.type)
        {
            case MessageBoardType.Emoji:
                UnityEngineExtensions.SetActiveEx(NewTipGo, false);
                UnityEngineExtensions.SetActiveEx(MessageGo, true);
                UnityEngineExtensions.SetActiveEx(Message.gameObject, false);
                UnityEngineExtensions.SetActiveEx(EmoIcon.gameObject, true);

                SetEmoteMessage();
                break;
            case MessageBoardType.String:
                UnityEngineExtensions.SetActiveEx(NewTipGo, false);
                UnityEngineExtensions.SetActiveEx(MessageGo, true);
                UnityEngineExtensions.SetActiveEx(EmoIcon.gameObject, false);
                UnityEngineExtensions.SetActiveEx(Message.gameObject, true);

                SetTextMessage();
                break;
            // A Cancel row shows only the tip object; no text, icon or button fields are
            // refreshed.
            case MessageBoardType.Cancel:
                UnityEngineExtensions.SetActiveEx(MessageGo, false);
                UnityEngineExtensions.SetActiveEx(NewTipGo, true);
                break;
        }
    }
    #region Format
    /// <summary>
    /// 对文本类型的留言进行格式化处理
    /// </summary>
    public void SetTextMessage()
    {
        //BG的长度
        Vector2 bgSize = GetTextVector2(_model.message.Length, _state);
        BGTrans.sizeDelta = bgSize;
        SetCommonMessage();
        Message.text = GetText(_model.message, _state);

        // Uses the same bgSize as GetCellSize, so the background matches the row height the table
        // was given.
        if (_model.CanDel())
        {
            // The offset is a quarter of the height gained over 160: a 185 background gives 6.25,
            // putting delete at y 31.25 and reply at y -41.25, while a 160 background leaves both
            // at their base positions.
            Vector2 offset = Vector2.up * (bgSize.y - MinCellSize.y) * 0.25f;

            UnityEngineExtensions.SetActiveEx(DelTrans.gameObject, true);

            //这是设置长度实时变化的按钮位置
            DelTrans.anchoredPosition = _delVector2 + offset;
            ReplyTrans.anchoredPosition = _replyVector2 - offset;
        }
        else
        {
            UnityEngineExtensions.SetActiveEx(DelTrans.gameObject, false);
            ReplyTrans.anchoredPosition = _middleVector2;
        }
    }
    /// <summary>
    /// 对表情类型的留言格式化处理
    /// </summary>
    public void SetEmoteMessage()
    {
        BGTrans.sizeDelta = EmoteCellSize;
        SetCommonMessage();
        EmoIcon.SetConfig(_model.emoteConfig);

        if (_model.CanDel())
        {
            UnityEngineExtensions.SetActiveEx(DelTrans.gameObject, true);

            // Emoji height 240 gains 80 over the minimum, so the offset is 20: delete at y 45,
            // reply at y -55.
            Vector2 offset = Vector2.up * (EmoteCellSize.y - MinCellSize.y) * 0.25f;

            DelTrans.anchoredPosition = _delVector2 + offset;
            ReplyTrans.anchoredPosition = _replyVector2 - offset;
        }
        else
        {
            UnityEngineExtensions.SetActiveEx(DelTrans.gameObject, false);
            ReplyTrans.anchoredPosition = _middleVector2;
        }

    }
    /// <summary>
    /// 不同类型都需要的格式化
    /// </summary>
    public void SetCommonMessage()
    {
        UserName.text = _model.fromUser.name;
        HeadIcon.spriteInfo = _model.fromUser.GetIcon();
        HeadIcon.SetNativeSize();
        RepliedCount.text = _model.reply_count.ToString();
        MessageTime.text = GameTimeTool.GetLoginTime(_model.message_time);

        // The new-reply marker shows only while the message state is Reply.
        UnityEngineExtensions.SetActiveEx(NewReplyTag, _model.state == MessageBoardState.Reply);
    }

    /// <summary>
    /// 获得一个留言的大小
    /// </summary>
    public static Vector2 GetCellSize(ChatBoardModel model, MessageExtensionState state)
    {
        //游戏表情，固定大小
        if (model.type == MessageBoardType.Emoji)
        {
            // Emoji and Cancel sizes match what SetModel lays out for those types; text goes
            // through GetTextVector2, which SetTextMessage also uses.
            return EmoteCellSize;
        }

        if (model.type == MessageBoardType.Cancel)
        {
            return NewTipCellSize;
        }

        //文本信息
        return GetTextVector2(model.message.Length, state);
    }
    public static Vector2 GetTextVector2(int length, MessageExtensionState state)
    {
        //如果没有扩展
        if (state == MessageExtensionState.None)
        {
            return MinCellSize;
        }

        //文本较短不扩展
        length -= OriginColumnCount * TextRowCount;
        if (length <= 0)
        {
            return MinCellSize;
        }

        //文本再基础行数上加一行
        if (length <= TextRowCount)
        {
            return (MinCellSize + MaxCellSize) * 0.5f;
        }

        return MaxCellSize;
    }
    /// <summary>
    /// 获得显示的信息
    /// </summary>
    public static string GetText(string str, MessageExtensionState state)
    {
        if (state != MessageExtensionState.None)
        {
            return str;
        }



        // Collapsed text of at most 60 characters is shown whole.
        if (str.Length <= OriginColumnCount * TextRowCount)
        {
            return str;
        }

        // 57 characters plus the three dots give 60 in total, the base capacity; the Substring
        // cannot overrun because the length here is over 60.
        string nstr = str.Substring(0, 57);
        nstr += "...";
        return nstr;
    }
    #endregion

    #region Btn Click
    /// <summary>
    /// 点击背景
    /// </summary>
    public void OnClickBG()
    {
        OnCellClick();
    }
    /// <summary>
    /// 点击删除
    /// </summary>
    public void OnClickDel()
    {
        // The title is empty and the body is text entry 101; the delete request runs only in the
        // OK callback and reads _model at the moment OK is pressed.
        AlertHelper.Open(AlertBtnType.OkAndCancel, new string[] { string.Empty, TextConfig.Tr(101) },
            () =>
        {
            ChatRoomRequest.DelMessage(_model);
        });
    }

    /// <summary>
    /// 点击回复
    /// </summary>
    public void OnClickReply()
    {
        // SendMessageUpwards calls OnCellClickReply on components of this object and its parents,
        // passing this cell's Index so the receiver can find the message.
        SendMessageUpwards("OnCellClickReply", Index);
    }

    public void OnClickUser()
    {
    }
    #endregion
}

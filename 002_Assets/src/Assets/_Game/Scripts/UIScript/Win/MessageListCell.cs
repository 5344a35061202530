/*
 * Fills one table row of the message board, which shows either a top-level message or a comment,
 * and tracks which comment is selected for replying. SetModel draws the sender, the time, the text
 * or emote, the buttons and, for messages, a preview of the newest comment. ChangeSelect toggles
 * the selection; the static lastSelectCell holds the one highlighted cell so that a new pick can
 * clear the old one. The button handlers pass the bound model to the enclosing MessageBoardView.
 */
using UnityEngine;

/// <summary>
/// 留言板的一条留言或评论
/// </summary>
public class MessageListCell : TableViewCell
{
    public static Vector2 cellSize = new Vector2(1000f, 170f);
    public static Vector2 cellSizeExtra = new Vector2(1000f, 250f);  //带最新评论

    /// <summary>
    /// 选中的评论，回复时回复给它
    /// </summary>
    public static MessageListCell lastSelectCell;

    public UIImage HeadIcon;
    public UIText UserName;
    public UIText Message;
    public UIText MessageTime;
    public UIText ReplyCount;
    public EmoteIcon Emote;
    public GameObject DeleteBtn;
    public GameObject AddOneBtn;
    public GameObject SelectObj;

    [Space(5f)]
    public GameObject CommentGo;
    public UIText CommentName;
    public UIText CommentMessage;
    public EmoteIcon CommentEmote;

    private MessageModel _model;

    public void SetModel(MessageModel model)
    {
        _model = model;
        HeadIcon.spriteInfo = model.fromUser.GetIcon();
        UserName.text = model.fromUser.name;
        MessageTime.text = GameTimeTool.GetLoginTime(model.message_time);
        SetContent(Message, Emote, model);
        if (ReplyCount != null)
        {
            // The reply count shows only on top-level messages; comments have a parent and hide
            // it.
            ReplyCount.gameObject.SetActiveEx(model.parent == null);
            ReplyCount.text = model.reply_count.ToString();
        }
        DeleteBtn.SetActiveEx(model.CanDel());
        AddOneBtn.SetActiveEx(model.type != MessageModel.MessageType.Especial);

        // The selection is stored on the parent message, so a cell reused by the table works it
        // out again here. A reused cell that held lastSelectCell but now shows a different row
        // gives it up.
        bool selected = model.parent != null && model.parent.selectComment == model;
        SelectObj.SetActiveEx(selected);
        if (selected)
        {
            lastSelectCell = this;
        }
        else if (lastSelectCell == this)
        {
            lastSelectCell = null;
        }

        MessageModel comment = model.newestComment;
        CommentGo.SetActiveEx(model.parent == null && comment != null);
        if (model.parent == null && comment != null)
        {
            CommentName.text = comment.fromUser.name;
            SetContent(CommentMessage, CommentEmote, comment);
        }
    }

    static void SetContent(UIText text, EmoteIcon emote, MessageModel model)
    {
        // An emoji whose emote config was not found falls back to showing the raw message string
        // as text.
        bool isEmoji = model.type == MessageModel.MessageType.Emoji && model.emoteConfig != null;
        text.gameObject.SetActiveEx(!isEmoji);
        emote.gameObject.SetActiveEx(isEmoji);
        if (isEmoji)
        {
            emote.SetConfig(model.emoteConfig);
        }
        else
        {
            text.text = model.message;
        }
    }

    /// <summary>
    /// 选中或取消选中评论，返回是否选中
    /// </summary>
    public bool ChangeSelect()
    {
        if (_model.parent == null)
        {
            return false;
        }
        // Tapping the comment that is already selected deselects it and returns false. Otherwise
        // the previous cell's highlight is hidden before this cell takes over the selection.
        if (lastSelectCell == this)
        {
            HideSelectObj();
            _model.parent.selectComment = null;
            lastSelectCell = null;
            return false;
        }
        if (lastSelectCell != null)
        {
            lastSelectCell.HideSelectObj();
        }
        SelectObj.SetActiveEx(true);
        _model.parent.selectComment = _model;
        lastSelectCell = this;
        return true;
    }

    public void HideSelectObj()
    {
        SelectObj.SetActiveEx(false);
    }

    // +1：发送同样的内容
    public void OnClickAddOne()
    {
        GetComponentInParent<MessageBoardView>().AddOne(_model);
    }

    public void OnClickAddOneComment()
    {
        GetComponentInParent<MessageBoardView>().AddOne(_model.newestComment);
    }

    public void OnClickDelete()
    {
        GetComponentInParent<MessageBoardView>().Delete(_model);
    }
}

/*
 * Sends the message-board server calls and feeds the replies into MessageBoardModel and
 * MessageModel. Fetching a board picks one of three routes from the model, marks it as loading and
 * lets ParsePage rebuild it; footmark pages then fetch the comments of each listed message, one
 * request per message. Posting, replying and deleting each reload the affected board page or
 * comment list on success, and each successful send stamps MessageBoardModel.lastMessageTime
 * through OnSent.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// 留言板
/// </summary>
public class MessageBoardRequest : Request
{
    /// <summary>
    /// 足迹页还在等待返回评论的留言数，-1为没有在等待
    /// </summary>
    public static int getRepliedByMainMessage = -1;

    /// <summary>
    /// 删除的是最新评论，返回后需要刷新留言列表
    /// </summary>
    public static bool delNewestComment;

    public static void GetMessageBoard(MessageBoardModel model, Callback callback)
    {
        PostData pd = new PostData();
        pd["index"] = model.GetBeginIndex().ToString();
        pd["num"] = model.GetPageCount().ToString();
        // Footmarks are checked first, then the player's own board; anything else is another
        // player's board, which is the only route that sends the target uid as fUid.
        string route;
        if (model.IsFootmark)
        {
            route = "message/LeaveBoard";
        }
        else if (model.IsMine)
        {
            route = "message/MessageBoard";
        }
        else
        {
            route = "message/TaMessageBoard";
            pd["fUid"] = model.user.uid.ToString();
        }
        // Cleared before posting so the view can tell the page is loading; ParsePage sets it back
        // to true when the reply arrives.
        model.IsUpdateDataComplete = false;
        Post(route, pd, (JsonData json) =>
        {
            model.ParsePage(json);
            if (model.IsFootmark)
            {
                GetFootmarkReplies(model);
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 足迹页的每条留言都要取评论
    /// </summary>
    static void GetFootmarkReplies(MessageBoardModel model)
    {
        var list = model.GetMessageList();
        // Starts at the number of messages, and each reply decrements it, so it reaches 0 once
        // every reply has arrived. For example, 3 messages start it at 3. An empty page sets -1
        // because nothing is pending.
        getRepliedByMainMessage = list.Count > 0 ? list.Count : -1;
        foreach (MessageModel message in list)
        {
            PostData pd = new PostData();
            pd["message_id"] = message.message_id.ToString();
            Post("message/Reply", pd, (JsonData json) =>
            {
                message.UpdateRepliedList(json);
                getRepliedByMainMessage--;
            });
        }
    }

    public static void GetRepliedList(MessageModel model)
    {
        PostData pd = new PostData();
        pd["message_id"] = model.message_id.ToString();
        Post("message/Reply", pd, (JsonData json) =>
        {
            model.UpdateRepliedList(json);
        });
    }

    /// <summary>
    /// 在留言板上留言
    /// </summary>
    public static void LeaveMessage(MessageBoardModel model, string message, MessageModel.MessageType type)
    {
        PostData pd = new PostData();
        pd["fUid"] = model.user.uid.ToString();
        pd["type"] = ((int)type).ToString();
        pd["message"] = message;
        Post("message/LeaveMessage", pd, (JsonData json) =>
        {
            OnSent(type);
            // A new message appears on the first page, so the board goes back to page 0 before it
            // reloads.
            model.pageIndex = 0;
            model.CurrPage();
        });
    }

    /// <summary>
    /// 评论一条留言
    /// </summary>
    public static void ReplyMessage(MessageModel model, string message, MessageModel.MessageType type)
    {
        PostData pd = new PostData();
        pd["message_id"] = model.message_id.ToString();
        pd["type"] = ((int)type).ToString();
        pd["message"] = message;
        Post("message/ReplyMessage", pd, (JsonData json) =>
        {
            OnSent(type);
            GetRepliedList(model);
        });
    }

    /// <summary>
    /// 回复留言下的一条评论
    /// </summary>
    public static void ReplyComment(MessageModel model, int comment_id, string message, MessageModel.MessageType type)
    {
        PostData pd = new PostData();
        pd["message_id"] = model.message_id.ToString();
        pd["reply_id"] = comment_id.ToString();
        pd["type"] = ((int)type).ToString();
        pd["message"] = message;
        Post("message/ReplyMessage", pd, (JsonData json) =>
        {
            OnSent(type);
            // The reply has been sent, so the selection is dropped before the reload; otherwise
            // UpdateRepliedList would carry it over by id.
            model.selectComment = null;
            GetRepliedList(model);
        });
    }

    /// <summary>
    /// 删除留言（board不为空）或评论（parent不为空）
    /// </summary>
    public static void DelMessage(MessageBoardModel board, MessageModel parent, int message_id)
    {
        PostData pd = new PostData();
        pd["message_id"] = message_id.ToString();
        Post("message/DelMessage", pd, (JsonData json) =>
        {
            if (board != null)
            {
                // If the deleted row was the only row on a later page, that page is now empty, so
                // the index steps back one. Deleting the single row on page index 2 reloads index
                // 1; on page 0 it just reloads.
                if (board.GetMessageList().Count == 1 && board.pageIndex > 0)
                {
                    board.pageIndex--;
                }
                board.CurrPage();
            }
            else
            {
                // With no board, the id is a comment, and only the parent's comment list is
                // reloaded, so parent must be non-null in this case.
                GetRepliedList(parent);
            }
        });
    }

    /// <summary>
    /// 表情的常用和推荐
    /// </summary>
    public static void EmoteTrace()
    {
        Post("message/EmoteTrace", null, (JsonData json) =>
        {
            EmoteGroupModel.Update(json);
        });
    }

    public static void BuyEmote(EmoteGroupModel groupModel)
    {
        PostData pd = new PostData();
        pd["group_id"] = groupModel.group_id.ToString();
        Post("message/BuyEmote", pd, (JsonData json) =>
        {
            RewardModel.LoadResponseData(json);
        });
    }

    static void OnSent(MessageModel.MessageType type)
    {
        MessageBoardModel.lastMessageTime = Time.unscaledTime;
        if (type == MessageModel.MessageType.Emoji)
        {
            EmoteGroupModel.SetEmoteSuccess();
        }
    }
}

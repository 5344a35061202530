/*
 * Represents one message or comment parsed from server JSON, linked to its parent message, its
 * newest comment and the comment being replied to. Update fills the fields from one row and builds
 * the newest-comment preview as a child. UpdateRepliedList replaces the whole comment list,
 * recomputes the count and newest comment, and keeps the reply selection by id. CanDel works out
 * delete rights from the sender and the board owner.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 留言板上的一条留言或评论
/// </summary>
public class MessageModel
{
    /// <summary>
    /// 留言类型，与服务器type字段的数值相同
    /// </summary>
    public enum MessageType
    {
        Emoji = 1,      //表情
        String = 2,     //文字
        Especial = 3,   //系统留言，不能回复
    }

    public int message_id;
    public MessageType type;
    public string message;          //文字内容，表情时为表情ID
    public EmoteConfig emoteConfig;
    public UserStruct fromUser;
    public UserStruct toUser;
    public int message_time;
    public int reply_count;

    public MessageModel parent;         //评论所属的留言
    public MessageModel newestComment;  //最新的一条评论
    public MessageModel selectComment;  //正在回复的评论

    public List<MessageModel> RepliedList = new List<MessageModel>();

    public void Update(JsonData data)
    {
        message_id = data["message_id"].ToInt();
        type = (MessageType)data["type"].ToInt();
        message = data["message"].ToString();
        // For an emoji, the message field holds an EmoteConfig id. If the lookup finds nothing,
        // emoteConfig is null and the cell shows text instead.
        emoteConfig = type == MessageType.Emoji ? ConfigModel<EmoteConfig>.Get(data["message"].ToInt()) : null;
        message_time = data["message_time"].ToInt();
        JsonData temp = data["reply_count"];
        if (temp != null)
        {
            reply_count = temp.ToInt();
        }
        temp = data["from"];
        if (temp != null)
        {
            // Existing user objects are refreshed rather than replaced, and a missing from or to
            // field leaves the earlier user in place.
            if (fromUser == null) fromUser = new UserStruct();
            fromUser.UpdateInfoForMessage(temp);
        }
        temp = data["to"];
        if (temp != null)
        {
            if (toUser == null) toUser = new UserStruct();
            toUser.UpdateInfoForMessage(temp);
        }
        temp = data["reply"];
        // A single reply object becomes the newest comment; an array or a missing field clears it.
        if (temp != null && !temp.IsArray)
        {
            newestComment = new MessageModel();
            newestComment.parent = this;
            newestComment.Update(temp);
        }
        else
        {
            newestComment = null;
        }
    }

    /// <summary>
    /// 评论列表，最新的在前
    /// </summary>
    public void UpdateRepliedList(JsonData data)
    {
        RepliedList.Clear();
        foreach (JsonData item in data["list"].ToArray())
        {
            MessageModel model = new MessageModel();
            model.parent = this;
            model.Update(item);
            // The selection is matched by id and moved to the new object, then dropped below if
            // that comment is gone.
            if (selectComment != null && selectComment.message_id == model.message_id)
            {
                selectComment = model;
            }
            RepliedList.Add(model);
        }
        // The count and newest comment come from the new list and rely on newest-first order, so
        // index 0 is the latest comment, and an empty list gives 0 and null.
        reply_count = RepliedList.Count;
        newestComment = reply_count > 0 ? RepliedList[0] : null;
        if (selectComment != null && !RepliedList.Contains(selectComment))
        {
            selectComment = null;
        }
    }

    /// <summary>
    /// 自己发的，或发在自己留言板上的可以删除
    /// </summary>
    public bool CanDel()
    {
        if (type == MessageType.Especial)
        {
            return false;
        }
        if (fromUser != null && fromUser.uid == PlayerModel.user_id)
        {
            return true;
        }
        MessageModel main = parent ?? this;
        return main.toUser != null && main.toUser.uid == PlayerModel.user_id;
    }
}

/*
 * Keeps one message-board entry parsed from server JSON, along with the reply it quotes and the
 * list of replies beneath it. Update fills the fields, and it recurses once for a nested reply
 * object. UpdateRepliedList and AddAReply build child models whose parent points back at this
 * entry and which copy its roomType. CanDel and DelAReply branch on whether parent is set. CanDel
 * compares the sender and receiver uids against PlayerModel.user_id, and DelAReply either removes
 * the entry through ChatRoomModel or adjusts its parent.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 发言留言板数据---可用来回复
/// </summary>
public class ChatBoardModel
{
    /// <summary>
    /// 留言板类型
    /// </summary>
    public ChatRoomType roomType;
    public int message_id; //会话ID（若在回复某条会话，该字段标识会话id）
    public string message; //会话内容
    public MessageBoardType type; //会话模型类别
    public UserStruct fromUser; //发送消息角色,留言板中应该为自己
    public UserStruct toUser; //接收消息角色,为对方
    public int message_time; //会话时间
    public int reply_time; //回复时间
    public int update_time; //更新时间
    /// <summary>
    /// Set back to None by UpdateRepliedList each time the reply list is reloaded.
    /// </summary>
    public MessageBoardState state;
    public ChatBoardModel reply; //保存要回复的信息
    public int reply_count; //回复的数量
    public EmoteConfig emoteConfig; //表情
    /// <summary>
    /// Null for a top-level entry and set only by UpdateRepliedList or AddAReply, so CanDel and
    /// DelAReply use it to tell a reply from a thread.
    /// </summary>
    public ChatBoardModel parent; //当前消息对象的父物体

    /// <summary>
    /// Stays null until UpdateRepliedList runs, and AddAReply checks that null to decide whether to
    /// build a model.
    /// </summary>
    public List<ChatBoardModel> RepliedList; //回复信息集合

    /// <summary>
    /// 根据服务器消息更新自身
    /// </summary>
    /// <param name="data"></param>
    public void Update(JsonData data)
    {
        Utils.Log("data:" + data.ToJson());
        message_id = data["message_id"].ToInt();
        type = (MessageBoardType) data["type"].ToInt();
        // Emoji entries store the message value as an EmoteConfig id and leave the message string
        // unchanged.
        if (type == MessageBoardType.Emoji)
            emoteConfig = ConfigModel<EmoteConfig>.Get(data["message"].ToInt());
        else
            message = data["message"].ToString();
        JsonData temp;
        temp = data["message_time"];
        // The time, user and count entries are each applied only when present, so a partial update
        // keeps the earlier values.
        if (temp != null)
        {
            message_time = temp.ToInt();
        }
        temp = data["reply_time"];
        if (temp != null)
        {
            reply_time = temp.ToInt();
        }
        temp = data["update_time"];
        if (temp != null)
        {
            update_time = temp.ToInt();
        }
        JsonData fromJson = data["from"];
        if (fromJson != null)
        {
            // Existing UserStruct objects are reused and refreshed in place, and new ones are
            // created only on first fill.
            if (fromUser == null) fromUser = new UserStruct();
            fromUser.UpdateInfoForMessage(fromJson);
        }
        JsonData toJson = data["to"];
        if (toJson != null)
        {
            if (toUser == null) toUser = new UserStruct();
            toUser.UpdateInfoForMessage(toJson);
        }
        JsonData replyJson = data["reply"];
        // Only an object-valued reply is parsed into a fresh nested model, and an array value
        // leaves any earlier reply untouched.
        if (replyJson != null && !replyJson.IsArray)
        {
            reply = new ChatBoardModel();
            reply.Update(replyJson);
        }

        temp = data["reply_count"];
        if (temp != null)
        {
            reply_count = temp.ToInt();
        }
    }

    /// <summary>
    /// 当前留言板是否能删除
    /// </summary>
    /// <returns></returns>
    public bool CanDel()
    {
        //取消点赞不能删
        if (type == MessageBoardType.Cancel)
        {
            // Cancel entries can never be deleted, whoever sent them. The check below reads
            // fromUser.uid, so fromUser must already be filled.
            return false;
        }
        //自己留言的可以删除
        if (fromUser.uid == PlayerModel.user_id)
        {
            return true;
        }
        //自己的回复可以删除
        if (parent != null)
        {
            // A reply is deletable when the player is either side of the thread it belongs to.
            if (parent.fromUser.uid == PlayerModel.user_id
                || parent.toUser.uid == PlayerModel.user_id)
            {
                return true;
            }
        }
        else 
        {
            //自己回复的可以删除
            if (toUser.uid == PlayerModel.user_id)
                return true;
        }
        // Reached when the player matches neither side.
        return false;
    }

    /// <summary>
    /// 更新留言板的回复集合（列表回复信息）
    /// </summary>
    /// <param name="data"></param>
    public void UpdateRepliedList(JsonData data)
    {
        // The existing list object is reused, so references held elsewhere see the reload.
        if (RepliedList == null)
        {
            RepliedList = new List<ChatBoardModel>();
        }
        else
        {
            RepliedList.Clear();
        }
        // The count is rebuilt from the list. For example, three entries with one Cancel give
        // reply_count 2, and RepliedList holds 2 in a Replid room or 3 in any other room.
        reply_count = 0;
        JsonData infoListJson = data["list"];
        if (infoListJson != null)
        {
            IList<JsonData> boardDatas = infoListJson.ToArray();
            for (int i = 0, imax = boardDatas.Count; i < imax; i++)
            {
                var model = new ChatBoardModel();
                model.Update(boardDatas[i]);
                model.parent = this; //设置父物体
                model.roomType = this.roomType;
                if (model.type != MessageBoardType.Cancel)
                {
                    reply_count++; //回复数量，不包含赞
                    RepliedList.Add(model);
                }
                else if (roomType != ChatRoomType.Replid)
                {
                    //列表回复中不显示赞数
                    RepliedList.Add(model);
                }
            }
        }
        //主动清空按钮状态
        state = MessageBoardState.None;
    }

    /// <summary>
    /// 更新一条回复
    /// </summary>
    /// <param name="data"></param>
    public void AddAReply(JsonData data)
    {
        // The count rises even when the list was never loaded, but no model is built in that case.
        reply_count++;
        if (RepliedList == null)
        {
            return;
        }
        var model = new ChatBoardModel();
        model.Update(data);
        model.roomType = roomType;
        model.parent = this; //设置父物体
        // Both branches put the new reply at index 0, so the newest reply comes first.
        if (RepliedList.Count > 0)
        {
            RepliedList.Insert(0, model);
        }
        else
        {
            RepliedList.Add(model);
        }
    }

    /// <summary>
    /// 服务器删除了一条状态，同步
    /// </summary>
    /// <param name="data"></param>
    public void DelAReply(JsonData data)
    {
        //处理针对会话类型的消息
        if (parent == null) //当前具体某个回复ParentData不为null
        {
            //针对判断的是 是否存在RepliedList 这个回复集合表
            ChatRoomModel.GetInstance(roomType).DelBoard(this);
        }
        else
        {
            // A reply lowers its parent's count in every room type.
            parent.reply_count--;
            // In a Replid room the reply is dropped from its parent's list. In other rooms it
            // stays and is refreshed from the server data instead.
            if (roomType == ChatRoomType.Replid)
            {
                //是否有删除回复消息
                parent.RepliedList.Remove(this);
            }
            else
            {
                Update(data);
            }
        }
    }
}

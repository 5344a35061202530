/*
 * Holds the paging state and the current page of one message board; there are two shared
 * instances, one for a player's board and one for the player's own footmarks. GetData,
 * PreviousPage, NextPage and CurrPage change the target user or page index, then ask
 * MessageBoardRequest to fetch. The reply comes back through ParsePage, which rebuilds the list
 * and marks loading done. The previous user and page are saved before each new target so Restore
 * can roll the board back.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 留言板：LeaveMessage为某个玩家的留言板，Footmark为自己在别人那里的留言（足迹）
/// </summary>
public class MessageBoardModel
{
    public static MessageBoardModel LeaveMessage = new MessageBoardModel(false);
    public static MessageBoardModel Footmark = new MessageBoardModel(true);

    /// <summary>
    /// 上次发言的时间（Time.unscaledTime），10秒内不能再发
    /// </summary>
    public static float lastMessageTime = -10f;

    /// <summary>
    /// Page size. The request asks for this many rows starting at pageIndex * PageCount, so page
    /// index 2 starts at row 10.
    /// </summary>
    private const int PageCount = 5;

    public readonly bool IsFootmark;
    public UserStruct user;
    public int pageIndex;
    public int pageMax = 1;
    public MessageModel SelectedMessage;
    public bool IsUpdateDataComplete;

    private List<MessageModel> messageList = new List<MessageModel>();

    //请求别人的留言板失败时恢复
    private UserStruct lastUser;
    private int lastPageIndex;

    private MessageBoardModel(bool isFootmark)
    {
        IsFootmark = isFootmark;
    }

    public List<MessageModel> GetMessageList()
    {
        return messageList;
    }

    public bool IsMine
    {
        get { return user != null && user.uid == PlayerModel.user_id; }
    }

    public int GetBeginIndex()
    {
        return pageIndex * PageCount;
    }

    public int GetPageCount()
    {
        return PageCount;
    }

    /// <summary>
    /// 打开某个玩家的留言板（足迹时为自己）
    /// </summary>
    public void GetData(UserStruct target, Callback callback = null)
    {
        // Saves the current target before it is overwritten, because Restore reads these two
        // fields to return to the previous board.
        lastUser = user;
        lastPageIndex = pageIndex;
        user = target;
        pageIndex = 0;
        SelectedMessage = null;
        MessageBoardRequest.GetMessageBoard(this, callback);
    }

    public void PreviousPage()
    {
        if (pageIndex > 0)
        {
            pageIndex--;
            MessageBoardRequest.GetMessageBoard(this, null);
        }
    }

    public void NextPage()
    {
        if (pageIndex + 1 < pageMax)
        {
            pageIndex++;
            MessageBoardRequest.GetMessageBoard(this, null);
        }
    }

    public void CurrPage()
    {
        MessageBoardRequest.GetMessageBoard(this, null);
    }

    public void ParsePage(JsonData data)
    {
        int total = data["total_num"].ToInt();
        // Ceiling division with a minimum of one page: a total of 11 gives (11 + 4) / 5 = 3 pages,
        // and a total of 0 still gives 1, so NextPage does nothing.
        pageMax = System.Math.Max(1, (total + PageCount - 1) / PageCount);
        messageList.Clear();
        foreach (JsonData item in data["list"].ToArray())
        {
            MessageModel model = new MessageModel();
            model.Update(item);
            // On a player's board a row may have no recipient, so it is filled with the board
            // owner; MessageModel.CanDel reads toUser to decide delete rights. Footmark rows are
            // kept as received.
            if (model.toUser == null && !IsFootmark)
            {
                model.toUser = user;
            }
            messageList.Add(model);
        }
        // Moves the selection onto the newly parsed object with the same id and carries over its
        // selected comment, so a refresh keeps the reply target. If that message is no longer on
        // the page, the old object stays selected.
        if (SelectedMessage != null)
        {
            MessageModel same = messageList.Find(m => m.message_id == SelectedMessage.message_id);
            if (same != null)
            {
                same.selectComment = SelectedMessage.selectComment;
                SelectedMessage = same;
            }
        }
        IsUpdateDataComplete = true;
    }

    public static void Reset(bool clearData)
    {
        foreach (MessageBoardModel model in new[] { LeaveMessage, Footmark })
        {
            model.SelectedMessage = null;
            model.pageIndex = 0;
            if (clearData)
            {
                model.messageList.Clear();
                model.user = null;
                model.pageMax = 1;
                model.IsUpdateDataComplete = false;
            }
        }
    }

    /// <summary>
    /// 请求别人的留言板失败，回到之前的留言板
    /// </summary>
    public static void Restore()
    {
        LeaveMessage.user = LeaveMessage.lastUser;
        LeaveMessage.pageIndex = LeaveMessage.lastPageIndex;
        LeaveMessage.IsUpdateDataComplete = true;
    }
}

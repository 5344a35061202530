/*
 * Paged message board state, with one instance per room type kept in a static map until ResetAll.
 * ChatRoomRequest posts GetBeginIndex and GetPageCount and passes the reply to ParsePage.
 * ParsePage rebuilds the current page, works out the total once the last page is reached, and
 * points SelectedBoard at the fresh copy of the same message. AddBoard and DelBoard adjust the
 * page and request it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Collections;

public class ChatRoomModel
{
	static Dictionary<ChatRoomType, ChatRoomModel> instances = new Dictionary<ChatRoomType, ChatRoomModel>();

	int _currentPage;
	const int PageCount = 5;

	public ChatRoomType RoomType;
	public UserStruct master;
	/// <summary>
	/// Stays -1 until a short or empty page reveals the total; while it is -1, IsEndPage returns
	/// false.
	/// </summary>
	public int BoardCount = -1;	//消息总数，可以计算几页
	List<ChatBoardModel> _boardList = new List<ChatBoardModel>();

	public ChatBoardModel SelectedBoard;
	public int last_time;	//客户端点开留言板的时间，需要保存，用于标注新消息

	ChatRoomModel()
	{
		_currentPage = 0;
	}

	public static ChatRoomModel GetInstance(ChatRoomType roomType)
	{
		if (instances.ContainsKey(roomType))
			return instances[roomType];
		
		ChatRoomModel model = new ChatRoomModel();
		model.RoomType = roomType;
		instances.Add(roomType, model);
		return model;
	}

	public static void ResetAll()
	{
		instances.Clear();
	}

	/// <summary>
	/// Switching to another board owner resets the paging, the cached page and the selection.
	/// </summary>
	public void SetUserStruct(UserStruct user)
	{
		master = user;
		_currentPage = 0;
		BoardCount = -1;
		_boardList.Clear();
		SelectedBoard = null;
	}

	public void SetCurrentPage(int page)
	{
		_currentPage = page;
	}

	public int GetPageIndex()
	{
		return _currentPage;
	}

	public int GetBeginIndex()
	{
		return _currentPage * PageCount;
	}

	public int GetPageCount()
	{
		return PageCount;
	}

	public void ParsePage(JsonData data)
	{
		Utils.Log("message data:" + data.ToJson());
		UpdateTime(data);
		UpdatePageList(data["list"].ToArray());
	}

	void UpdateTime(JsonData data)
	{
		JsonData t = data["last_time"];
		if (t != null)
			last_time = t.ToInt();
	}

	void UpdatePageList(IList<JsonData> list)
	{
		// An empty reply means the page is past the end, so the page steps back by one and the
		// total is fixed from the cached list, which is kept. Example: page 2 comes back empty
		// with 5 cached boards, giving page 1 and a total of 10.
		if (list.Count <= 0)
		{//显示超出，自动跳转。
			if (_currentPage > 0)
				_currentPage--;

			BoardCount = PageCount * _currentPage + _boardList.Count;
			return;

		}

		_boardList.Clear();

		for (int i = 0, imax = list.Count; i < imax; i++)
		{
			ChatBoardModel model = new ChatBoardModel();
			model.Update(list[i]);
			model.roomType = RoomType;
			// In another user's room each board gets that user as recipient. In the player's own
			// rooms, a replied board is HasReply when reply_time is newer than update_time, and an
			// unreplied board is MasterUnRead when it was posted after last_time.
			if (RoomType == ChatRoomType.Other)
				model.toUser = master;
			else
			{
				if (model.update_time > 0)    //回复过
				{
					model.state = model.reply_time > model.update_time ? MessageBoardState.HasReply : MessageBoardState.None;
				}
				else
				{
					model.state = model.message_time > last_time ? MessageBoardState.MasterUnRead : MessageBoardState.None;
				}
			}

			_boardList.Add(model);
		}

		// A page shorter than PageCount is the last page: page 1 with 3 boards gives a total of 8.
		if (list.Count < PageCount)
			BoardCount = PageCount * _currentPage + _boardList.Count;


		if (SelectedBoard != null)
		{
			bool isChanged = false;
			foreach (var info in _boardList)
			{
				if (info.message_id == SelectedBoard.message_id)
				{
					SelectedBoard = info;
					isChanged = true;
					break;
				}
			}

			if (!isChanged)
				SelectedBoard = null;
		}
	}

	void GetSameIDMasterBoard()
	{

	}

	public List<ChatBoardModel> GetCurrentPage()
	{
		return _boardList;
	}

	public bool IsEndPage()
	{
		if (BoardCount == -1)
			return false;

		if ((_currentPage + 1) * PageCount >= BoardCount)
			return true;

		return false;
	}

	#region change
    
	public void AddBoard(JsonData data)
	{
		_currentPage = 0;
		switch (RoomType)
		{
			case ChatRoomType.Mine:
				ChatRoomRequest.GetChatMasterBoard(this);
				break;
			case ChatRoomType.Replid:
				ChatRoomRequest.GetChatReplyBoard(this);
				break;
			case ChatRoomType.Other:
				ChatRoomRequest.GetOthersChatMasterBoard(this);
				break;
		}
	}

	public void DelBoard(ChatBoardModel model)
	{
		// Deleting the only board on a later page moves back one page before the request is sent
		// again.
		if (_boardList.Count == 1 && _currentPage > 0)
			_currentPage--;

		_boardList.Remove(model);
		switch (RoomType)
		{
			case ChatRoomType.Mine:
				ChatRoomRequest.GetChatMasterBoard(this);
				break;
			case ChatRoomType.Replid:
				ChatRoomRequest.GetChatReplyBoard(this);
				break;
			case ChatRoomType.Other:
				ChatRoomRequest.GetOthersChatMasterBoard(this);
				break;
		}
	}
	#endregion
}

/*
 * Server calls for the message boards. The list calls send the model's begin index and page size,
 * plus the owner uid for another user's board, and pass the reply to ChatRoomModel.ParsePage. The
 * create, reply and delete calls update the model from the reply, and a send with type 1 also
 * reports success to EmoteGroupModel.
 */
using UnityEngine;
using LitJson;

public class ChatRoomRequest : Request
{
	public static void GetChatMasterBoard(ChatRoomModel model, Callback_JsonData callBack = null)
	{
		PostData param = new PostData();
		param["index"] = model.GetBeginIndex().ToString();
		param["num"] = model.GetPageCount().ToString();

        ChatRoomRequest.Post("Message/MessageBoard", param, (JsonData json) =>
		{
			// The model is updated before the optional callback runs, so the callback already sees
			// the new page.
			model.ParsePage(json);
			if (callBack != null)
				callBack(json);
		});
	}

	public static void GetChatReplyBoard(ChatRoomModel model, Callback_JsonData callBack = null)
	{
		PostData param = new PostData();
		param["index"] = model.GetBeginIndex().ToString();
		param["num"] = model.GetPageCount().ToString();
        ChatRoomRequest.Post("Message/LeaveBoard", param, (JsonData json) =>
		{
			model.ParsePage(json);
			if (callBack != null)
				callBack(json);
		});
	}

	public static void GetOthersChatMasterBoard(ChatRoomModel model)
	{
		PostData param = new PostData();
		param["fUid"] = model.master.uid.ToString();
		param["index"] = model.GetBeginIndex().ToString();
		param["num"] = model.GetPageCount().ToString();
        ChatRoomRequest.Post("Message/TaMessageBoard", param, (JsonData json) =>
		{
			model.ParsePage(json);
		});
	}

	public static void GetChatBoardRepliedList(ChatBoardModel model)
	{
		PostData param = new PostData();
		param["message_id"] = model.message_id.ToString();
        ChatRoomRequest.Post("Message/Reply", param, (JsonData json) =>
		{
			model.UpdateRepliedList(json);
		});
	}

	public static void CreateChatBoard(ChatRoomModel model, string message, int type)
	{
		PostData param = new PostData();
		param["fUid"] = model.master.uid.ToString();
		param["type"] = type.ToString();
		param["message"] = message;
        ChatRoomRequest.Post("Message/LeaveMessage", param, (JsonData json) =>
		{
			if (type == 1)
				EmoteGroupModel.SetEmoteSuccess();

			// AddBoard resets to the first page and requests it again for this room type.
			model.AddBoard(json);
		});
	}

	public static void ReplyToChatBoard(ChatBoardModel model, string message, int type)
	{
		PostData param = new PostData();
		param["message_id"] = model.message_id.ToString();
		param["type"] = type.ToString();
		param["message"] = message;
        ChatRoomRequest.Post("Message/ReplyMessage", param, (JsonData json) =>
		{
			model.AddAReply(json);
			if (type == 1)
				EmoteGroupModel.SetEmoteSuccess();

			// After a reply is added, the whole reply list is fetched again.
			GetChatBoardRepliedList(model);
		});
	}

	public static void DelMessage(ChatBoardModel model)
	{
		PostData param = new PostData();
		param["message_id"] = model.message_id.ToString();

        ChatRoomRequest.Post("Message/DelMessage", param, (JsonData json) =>
		{
			model.DelAReply(json);
		});
	}
}

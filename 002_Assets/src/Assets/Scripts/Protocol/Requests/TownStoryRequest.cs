/*
 * Two posts for town story records: one fetches the record and the other marks a story id. Each
 * passes the raw reply to its callback.
 */
using UnityEngine;
using LitJson;

public class TownStoryRequest : Request
{
	public static void GetRecord(Callback_JsonData callback)
	{
		Request.Post("Story/TownStoryRecord", null, callback);
	}

	public static void SetRecord(int story_id, Callback_JsonData callback)
	{
		Debug.Log(story_id);
		PostData param = new PostData();
		param.Add("story_id", story_id);
		Request.Post("Story/TownStoryMark", param, callback);
	}
}

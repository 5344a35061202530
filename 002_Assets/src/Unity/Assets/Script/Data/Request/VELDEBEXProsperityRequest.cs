/*
 * Fetches the world and friend prosperity rankings, which differ only in endpoint. Both post a
 * start index of 0 and a count from the user game config. Both parse the reply into the same data
 * model, then run the optional callback.
 */
using System;

public class VELDEBEXProsperityRequest : Request
{
	public static void GetTownBoomRankWorld(Action callBack = null)
	{
		PostData postData = new PostData();
		postData.Add("beginIndex", 0);
		postData.Add("num", ConfigModel<GameConfigConfig>.User.veldebex_grade_rank_num);
		Request.Post("town/TownBoomRankWorld", postData, delegate(LitJson.JsonData json)
		{
			ModelMgr.GetInstance().GetModel<VELDEBEXProsperityDataModel>().ParsePage(json);
			if (callBack != null)
			{
				callBack();
			}
		}, false);
	}

	public static void GetTownBoomRankFriend(Action callBack = null)
	{
		PostData postData = new PostData();
		postData.Add("beginIndex", 0);
		postData.Add("num", ConfigModel<GameConfigConfig>.User.veldebex_grade_rank_num);
		Request.Post("town/TownBoomRankFriend", postData, delegate(LitJson.JsonData json)
		{
			ModelMgr.GetInstance().GetModel<VELDEBEXProsperityDataModel>().ParsePage(json);
			if (callBack != null)
			{
				callBack();
			}
		}, false);
	}
}

/*
 * Requests the gallery page for the selected book tab, sent as its integer value. It parses the
 * reply into BookModel, then runs the optional callback.
 */
using LitJson;
using System;

public class BookRequest : Request
{
	public static void GetBookInfo(Action callBack = null)
	{
		PostData postData = new PostData();
		postData["type"] = ((int)BookModel.SelectedBookTabType).ToString();
		Request.Post("Gallery/get", postData, delegate(JsonData json)
		{
			BookModel.ParsePage(json);
			if (callBack != null)
			{
				callBack();
			}
		}, false);
	}
}

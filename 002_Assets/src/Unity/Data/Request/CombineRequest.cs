/*
 * Posts a combine id and count as strings to the combine endpoint, then calls the callback, which
 * must not be null.
 */
using LitJson;

public class CombineRequest : Request
{
	public static void Merge(int combine_id, long count, Callback callback)
	{
		PostData postData = new PostData();
		postData.Add("id", combine_id.ToString());
		postData.Add("count", count.ToString());
		Request.Post("Combine/Combine", postData, delegate(JsonData json)
		{
			callback();
		}, false);
	}
}

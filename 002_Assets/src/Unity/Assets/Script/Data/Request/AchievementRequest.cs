/*
 * Static achievement request helper; GetAchievements builds a PostData payload.
 */
using LitJson;
using UnityEngine.Networking;

public class AchievementRequest : Request
{
	public static void GetAchievements()
	{
		PostData postData = new PostData();
	}
}

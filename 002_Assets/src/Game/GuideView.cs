using UnityEngine;

public class GuideView : ViewController
{

	public AVGTalkCell Tips = null;

	public int MaxCount = 3;

	private void Start()
	{

	}
}

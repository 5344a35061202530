/*
 * Runs one step of the guide. Show opens the view asynchronously, then SetGuide points the mask at
 * the scene object named by the step's label and shows the step's dialogue line. When the mask
 * passes a click through to the target, OnSwallowClick reports the step, closes the view and
 * starts the step whose pre_id names this one.
 */
using UnityEngine;

public class GuideView : ViewController
{

	public AVGTalkCell Tips = null;

	public int MaxCount = 3;

	public GuideMask Mask;

	private GuideConfig _guide;

	private void Start()
	{

	}

	/// <summary>
	/// 显示引导条目：遮罩露出 label 所指的对象，Tips 显示 story 所指的引导对话
	/// </summary>
	public static void Show(GuideConfig guide)
	{
		// SetGuide can only run in the open callback, because the view instance exists only after
		// the async open finishes.
		Navigation.OpenViewAsync<GuideView>(false, (ret) => (ret as GuideView).SetGuide(guide));
	}

	public void SetGuide(GuideConfig guide)
	{
		_guide = guide;
		Mask.Delegate = gameObject;
		Mask.ReadyGuideId = guide.guide_id;
		GameObject target = GameObject.Find(guide.label);
		// If no object has that name, the mask gets a null target and the arrow is hidden.
		Mask.SetTarget(target != null ? target.transform : null);
		Mask.SetArrowVisible(target != null);

		GuideTalkConfig talk = ConfigModel<GuideTalkConfig>.Get(guide.story.ToInt(), true);
		Tips.SetActiveEx(talk != null);
		if (talk != null)
		{
			Tips.Init(UserModel<RoleModel, RoleConfig>.Get(talk.role_id), talk.left_right == 0 ? AVGTalkCell.Duration.Left : AVGTalkCell.Duration.Right);
			Tips.SetText(talk.dialogue);
		}
	}

	// 遮罩把点击交给了目标：记下这一步，进入下一条目
	private void OnSwallowClick()
	{
		// Captured in a local, so the request callback works on the step that was clicked.
		GuideConfig guide = _guide;
		GuideRequest.Trigger(guide.guide_id.ToString(), () =>
		{
			OnCloseClick();
			// Only the first follow-up step found in dictionary order is started. If none matches,
			// the chain ends once the view is closed.
			foreach (GuideConfig next in ConfigModel<GuideConfig>.Datas.Values)
			{
				if (next.pre_id == guide.guide_id)
				{
					next.JumpTo();
					return;
				}
			}
		});
	}
}

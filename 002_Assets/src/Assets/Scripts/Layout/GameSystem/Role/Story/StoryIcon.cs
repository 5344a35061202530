/*
 * Node in a role's story line that shows the story's name, reward and lock state, and draws a line
 * sprite to the next node. The static Click decides what a tap does: open the story with an item,
 * explain why it is locked, or switch to the AVG scene. OpenOtherStory checks the item stock
 * before asking the server to open the story.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryIcon : MonoBehaviour {

	public static Vector2 CellSize = new Vector2(352,172);

	public Image	Icon;
	public VELDEBEXText	Name;
	public UIImage	RewardIcon;
	public VELDEBEXText	Reward;
	public Image	Yin;
	public Image	Line;
	public Sprite[]	Lines;
	public Sprite[] YinYangs;

	public GameObject Lock;
	public GameObject UserItemTip;

	StoryModel		_model;

	public void SetModel(StoryModel model , StoryIcon next , float state)
	{
		_model = model;
		Name.text = _model.Config.get_name();
		
		// The marker sprite is picked by the sign of state: zero uses index 1, a negative value
		// index 0 and a positive value index 2.
		if (state == 0)
			Yin.sprite = YinYangs[1];
		else if (state < 0)
			Yin.sprite = YinYangs[0];
		else
			Yin.sprite = YinYangs[2];

		Yin.SetNativeSize();
        // The role's current story is never shown locked, even when its isOpen is false.
        if (StoryModel.GetRoleStory(_model.Config.get_role_id()).Current == _model)
        {
            Lock.gameObject.SetActiveEx(false);
        }
        else
        {
            Lock.gameObject.SetActiveEx(!_model.isOpen);
        }
		
		UserItemTip.SetActiveEx(_model.NeedUseItem(StoryModel.GetRoleStory(_model.Config.get_role_id()).Current));

		RewardIcon.spriteInfo = _model.Config.get_attribute().GetIcon();
		Reward.text = _model.Config.get_attribute().GetAttribute();

		Line.enabled = next != null;
		if(next != null)
		{
			RectTransform rt = GetComponent<RectTransform>();
			RectTransform nt = next.GetComponent<RectTransform>();

			Vector2 ofs = rt.anchoredPosition - nt.anchoredPosition;

			// The vertical gap to the next node is counted in half cell heights, so a gap of 172
			// gives 2 and a gap of 86 gives 1. The rounded count picks the line sprite and its
			// sign flips the line vertically, so Lines needs an entry for each absolute count that
			// can occur.
			float yCount = ofs.y / CellSize.y * 2;	//2指的是线条能偏移几个单位（上下各一个或者二个）
			int count = Mathf.RoundToInt(yCount);

			if (count >= 0)
				Line.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1f);
			else
				Line.GetComponent<Transform>().localScale = new Vector3(1f, -1f, 1f);

			count = Mathf.Abs(count);

			Line.sprite = Lines[count];
			Line.SetNativeSize();

			
		}
	}

	public void OnCellClick()
	{
		Click(_model, SceneSwitchState.NormalStoryToAvg);
	}

	// 点一条角色剧情: 未开的要道具开启或提示原因, 开着的播放, 看完 MainScene 按 state 回到列表 (StoryView 的列表也用)
	public static void Click(StoryModel _model, SceneSwitchState state)
	{
        if (!_model.Config.CanEnter())
        {
            if (_model.NeedUseItem(StoryModel.GetRoleStory(_model.Config.get_role_id()).Current))
            {
                // Only roles with story_line set get the confirm dialog that spends an item; other
                // roles get a text tip.
                if (_model.GetRoleModel().story_line)
                {
                    int itemID = _model.Config.get_cost().Unit.id;
                    ItemConfig config = ConfigModel<ItemConfig>.Get(itemID);
                    long itemCount = ItemModel.GetCount(itemID);
                    AlertHelper.Open(AlertBtnType.OkAndCancel, new string[] {
						TextConfig.Tr(49),
						TextConfig.Tr(50 , config.item_name) },
                        () => OpenOtherStory(_model), null);
                }
                else
                {
                    TextChangedView.AddChangedAndShow(TextConfig.Tr(65));
                }
            }
            else
            {
                // A story more than one step beyond the unlocked lines gets a general tip.
                // Otherwise the config's own condition tip is shown.
                if (_model.Config.get_step() > StoryModel.GetRoleStory(_model.Config.get_role_id()).StoryLines.Count + 1)
                {
                    TextChangedView.AddChangedAndShow(TextConfig.Tr(51));
                }
                else
                {
                    string tip = _model.Config.GetConditionTip();
                    AlertHelper.Open(AlertBtnType.Confirm, new string[] {
						TextConfig.Tr(49),
						tip }, null);
                }
            }
        }
        else
        {
            // Both statics are set before SwitchToAVG, so they describe this story when the AVG
            // scene starts.
            StoryRequest.CurrentAVG = _model;
            NavigateController.SwitchState = state;
            YLAVGView.SwitchToAVG(_model.Config.get_file_name());
        }
	}

	public void OpenOtherStory()
	{
		OpenOtherStory(_model);
	}

	static void OpenOtherStory(StoryModel _model)
	{
		int consumeID = _model.Config.get_cost().Unit.id;
		long count = _model.Config.get_cost().Unit.num;
		long current = ItemModel.GetCount(consumeID);
		// Example: a cost of 3 with 2 in stock shows the shortage text and sends no request.
		if(count > current)
		{
			ItemConfig config = ConfigModel<ItemConfig>.Get(consumeID);
			TextChangedView.AddChangedAndShow(TextConfig.Tr(20, config.item_name));
			return;
		}

		StoryRequest.StoryOpen(_model);
	}
}

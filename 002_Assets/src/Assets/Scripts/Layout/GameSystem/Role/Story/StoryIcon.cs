using UnityEngine;
using UnityEngine.UI;

public class StoryIcon : MonoBehaviour {

	public static Vector2 CellSize = new Vector2(352,172);

	public Image	Icon;
	public VELDEBEXText	Name;
	public Image	RewardIcon;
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
		Name.text = _model.Config.name;
		
		if (state == 0)
			Yin.sprite = YinYangs[1];
		else if (state < 0)
			Yin.sprite = YinYangs[0];
		else
			Yin.sprite = YinYangs[2];

		Yin.SetNativeSize();
        if (StoryModel.Current == _model)
        {
            Lock.gameObject.SetActiveEx(false);
        }
        else
        {
            Lock.gameObject.SetActiveEx(!_model.isOpen);
        }
		
		UserItemTip.SetActiveEx(_model.NeedUseItem());

		RewardIcon.sprite = _model.Config.Attribute.GetIcon();
		Reward.text = _model.Config.Attribute.GetAttribute();

		Line.enabled = next != null;
		if(next != null)
		{
			RectTransform rt = GetComponent<RectTransform>();
			RectTransform nt = next.GetComponent<RectTransform>();

			Vector2 ofs = rt.anchoredPosition - nt.anchoredPosition;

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
        if (!_model.CanEnter())
        {
            if (_model.NeedUseItem())
            {
                if (StoryModel.roleModel.story_line)
                {
                    int itemID = _model.Config.Cost.Unit.id;
                    ItemConfig config = ConfigModel<ItemConfig>.Get(itemID);
                    long itemCount = ItemModel.GetCount(itemID);
                    AlertView.Ask(AlertBtnType.OkAndCancel, new string[] {
						TextConfig.Tr(49),
						TextConfig.Tr(50 , config.item_name) },
                        OpenOtherStory, null);
                }
                else
                {
                    TextChangedView.AddChangedAndShow(TextConfig.Tr(65));
                }
            }
            else
            {
                if (_model.Config.step > StoryModel.StoryLines.Count + 1)
                {
                    TextChangedView.AddChangedAndShow(TextConfig.Tr(51));
                }
                else
                {
                    string tip = _model.GetConditionTip();
                    AlertView.Open(AlertBtnType.Confirm, new string[] {
						TextConfig.Tr(49),
						tip }, null);
                }
            }
        }
        else
        {
            StoryModel.ShowingStory = _model;
            NavigateController.SwitchState = SceneSwitchState.NormalStoryToAvg;
            YLAVGView.SwitchToAVG(_model.Config.file_name);
        }
	}

	public void OpenOtherStory()
	{
		int consumeID = _model.Config.Cost.Unit.id;
		long count = _model.Config.Cost.Unit.num;
		long current = ItemModel.GetCount(consumeID);
		if(count > current)
		{
			ItemConfig config = ConfigModel<ItemConfig>.Get(consumeID);
			TextChangedView.AddChangedAndShow(TextConfig.Tr(20, config.item_name));
			return;
		}

		StoryRequest.StoryOpen(_model);
	}
}

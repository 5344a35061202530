/*
 * Table cell for a special story, showing its name, remark and attribute text, and a lock while
 * the story is not open.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialStoryIcon : TableViewCell {
	public Image	Icon;
	public VELDEBEXText	Title;
	public VELDEBEXText	Content;
	public VELDEBEXText	AddInfo;
	public GameObject Lock;

	StoryModel		_model;

	public void SetModel(StoryModel model)
	{
		_model = model;
		Title.text = model.Config.get_name();
		Content.text = model.Config.get_remark();
		AddInfo.text = model.Config.get_attribute().GetAttribute();
		Lock.gameObject.SetActiveEx(!_model.isOpen);
	}
}

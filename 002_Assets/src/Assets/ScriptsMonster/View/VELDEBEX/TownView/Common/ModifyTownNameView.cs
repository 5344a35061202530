/*
 * Dialog for renaming the town. Start fills the placeholder and title from text config. The
 * confirm click validates the name, sends the rename request and closes the dialog. Empty names
 * and names with masked words show a prompt and leave the dialog open for another try.
 */
using UnityEngine;

public class ModifyTownNameView : ViewController
{
	public UIText Title;
	public VELDEBEXInputField NameInput;

	public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } } // 界面类型排队
	public override AidViewType MyAidType { get { return AidViewType.None; } } // 增益主界面类型

	void Start()
	{
		(NameInput.placeholder as UIText).SetText(TextConfig.Tr(10102017));
		SetTitle(TextConfig.Tr(10101020));
	}

	public void OnModifyTownNameClick()
	{
		if (Verification(NameInput.text))
		{
			TownRequest.SetTownName(NameInput.text);
			OnCloseClick();
		}
	}

	public void SetTitle(string title)
	{
		Title.text = title;
	}

	bool Verification(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			TextChangedView.AddChangedAndShow(TextConfig.Tr(10200043));
			return false;
		}

		if (MaskWordTool.HaveMaskWord(name))
		{
			TextChangedView.AddChangedAndShow(TextConfig.Tr(10200001));
			return false;
		}

		return true;
	}
}

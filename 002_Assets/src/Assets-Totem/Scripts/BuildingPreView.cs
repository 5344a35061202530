/*
 * Dialog that shows a building's name, icon, type, size, description and removal text from its
 * BuildingConfig. When it opens, it scales up to 1.1 over 0.1 s and then back to 1 over 0.08 s.
 */
using UnityEngine;

using DG.Tweening;

public class BuildingPreView : ViewController 
{
	public UIText BuildName;
	public UIImage BuildIcon;
	public UIImage TypeIcon;
	public UIText TypeTip;
	public UIText SquareText;
	public UIText Remark;
	public UIText UnloadText;
    public RectTransform AniTrans;

	BuildingConfig _config;

	public override ViewQueue MyViewQueue
	{
		get { return ViewQueue.DialogView; }
	}

	public override AidViewType MyAidType
	{
		get { return AidViewType.None; }
	}


	/// <summary>
	/// All labels are filled at once from the config. This must run before the dialog is useful,
	/// since nothing else fills them.
	/// </summary>
	public void SetConfig(BuildingConfig config)
	{
		_config = config;
		BuildName.text = _config.build_name;
		SquareText.text = _config.GetSpaceStr();
		TypeTip.text = _config.GetTypeStr();
		Remark.text = _config.build_des;
		BuildIcon.spriteInfo = _config.GetIcon ();
		UnloadText.text = _config.GetDestoryType ();
	}

	public void OnViewOpenBegan()
	{
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(()=>
            {
                AniTrans.DOScale(Vector3.one, 0.08f);
            });
	}

	public void OnViewOpenEnded()
	{
	}

	public void OnViewCloseBegan()
	{
	}

	public void OnViewCloseEnded()
	{
	}

}

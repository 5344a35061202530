/*
 * Dialog that shows a notice page in a web view, created on Start from NoticeUrl and a target
 * rect. Show can point the URL at a sub-path beforehand, since Start reads NoticeUrl only once.
 * The load callback reveals a browser link on PC builds, and closing or pausing the app releases,
 * hides or shows the web view.
 */
using System;
using UnityEngine;
using CPA.Code.Base;

public class UINoticeView : ViewController
{
	public RectTransform WebViewRect;

	public UIImage GoBackBtn;

	public UIText PCNoticeLink;

	protected UniWebView mUniWebView;

	protected string NoticeUrl = Request.NoticeUrl;

	public override ViewQueue MyViewQueue
	{
		get
		{
			return ViewQueue.DialogView;
		}
	}

	public override AidViewType MyAidType
	{
		get
		{
			return AidViewType.None;
		}
	}

	private void Show(JumpUnit jumpUnit)
	{
		if (jumpUnit == null || jumpUnit.values.Count == 0)
		{
			return;
		}
		// A first value of 5 gives NoticeUrl + "/5"; only the first value is used.
		this.NoticeUrl = Request.NoticeUrl + "/" + jumpUnit.values[0];
	}

	private void Start()
	{
		this.mUniWebView = YLWebViewHelper.Instance.CreateUniWebView(this, this.NoticeUrl, this.WebViewRect, new Action<WebLoadStatus>(this.loadCallback));
	}

	private void loadCallback(WebLoadStatus status)
	{
		// In the Unity editor the callback does nothing, so the PC link stays hidden there.
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			return;
		}
		if (Utils.Platform == Platform.PC)
		{
			this.ShowPCLink();
			return;
		}
	}

	private void ShowPCLink()
	{
		UnityEngineExtensions.SetActiveEx(this.PCNoticeLink.gameObject, true);
	}

	public void OnPCLink()
	{
		Application.OpenURL(Request.NoticeUrl);
	}

	public void OnWebReturnClick()
	{
		this.UniWebViewGoBackLogic();
	}

	protected void UniWebViewGoBackLogic()
	{
		if (this.mUniWebView != null)
		{
			// With no page history to return to, a localized message is shown instead of
			// navigating.
			if (this.mUniWebView.CanGoBack)
			{
				this.mUniWebView.GoBack();
			}
			else
			{
				TextChangedView.AddChangedAndShow(TextConfig.Tr(10200116));
			}
		}
	}

	protected void BrowserGoBackLogic()
	{
	}

	public override void OnCloseClick()
	{
		if (this.mUniWebView != null)
		{
			YLWebViewHelper.Instance.Close(this.mUniWebView);
			// Clearing the field makes later back clicks and pause callbacks skip the closed view.
			this.mUniWebView = null;
		}
		base.OnCloseClick();
	}

	private void OnApplicationPause(bool focus)
	{
		// Pause (true) hides the web view and resume shows it again, both with no transition edge
		// and a 0.4 second duration.
		if (focus)
		{
			if (this.mUniWebView != null)
			{
				this.mUniWebView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
			}
		}
		else if (this.mUniWebView != null)
		{
			this.mUniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
		}
	}
}

/*
 * Shows dialog text one character at a time. PushText queues text in _textChs, and UpdateCh feeds
 * each character to PushCh. PushCh keeps the current line's rich-text markup in _textTemp and
 * shows it in one UIText per line, placed under ChRect at the cursor Locate. When a character
 * would make a line too wide, ChangeLine moves Locate down and a new line is started. When the box
 * is full, Speaking turns off and the rest stays queued until ChangePage clears the box or drops
 * its oldest line. The font setters insert empty tag pairs at the insertion point, so later
 * characters land inside them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


namespace AVG
{
public class Dialog : MonoBehaviour
{
	public RectTransform ChRect;
	public Text NameLabel;
	public GameObject NameFrame;
	public GameObject DialogFrame;

	public GameObject NormalDialog;
	public GameObject MidDialog;

	public Button BtnLink;

	/// <summary>
	/// A character found in this set skips the width check, so closing brackets and punctuation
	/// stay on the current line even when they overflow it.
	/// </summary>
	private static string UnChangeLineCh = ")]}。，、：；”」》』？！】";

	public float Delay = 0.1f;
	public int LineInterval = 10;

	[HideInInspector]
	public Vector2 Locate = Vector2.zero;
	[HideInInspector]
	public bool Speaking = true;

	[HideInInspector]
	public List<GameObject> AllLinks = new List<GameObject>();
	public GameObject DefaultFont;

	public bool NeedFadeText = false;
	public List<VELDEBEXText> ReadyFadeTexts = new List<VELDEBEXText>();

	private List<UIText> _texts = new List<UIText>();

	private System.Text.StringBuilder _textTemp = new System.Text.StringBuilder();
	/// <summary>
	/// Characters queued but not yet shown; the head character is removed only after PushCh accepts
	/// it.
	/// </summary>
	private System.Text.StringBuilder _textChs = new System.Text.StringBuilder();

	//默认显示
	public bool DefaultShow = false;
	public bool IsMiddle = false;

	//默认文字
	public TextAnchor Align = TextAnchor.MiddleCenter;
	private Color _fontColor = Color.white;
	private int _fontSize = 32;
	private bool _italic = false;
	private bool _bold = false;


	//默认
	private Color _defFontColor { get { return DefaultFont.GetOrAddComponent<UIText>().color; } }
	private int _defFontSize = 32;
	private bool _defItalic = false;
	private bool _defBold = false;

	public UIText CurrentText;

	void Awake()
	{
		ResetFont();
	}

	void Start()
	{
		// PushCh and ChangeLine read the font prefab from Config, so it must be set before any
		// text is pushed.
		Config.DefaultFont = DefaultFont;
		BtnLink.gameObject.SetActiveEx(false);
		NameFrame.SetActiveEx(false);
		if (!DefaultShow)
		{
			HideDialog();
		}
		else
		{
			ShowDialog();

		}

	}

	public void OnAvgTouched()
	{
		UI.Stage.OnAvgTouched();
	}

	public void ClearText()
	{
		foreach (var text in _texts)
		{
			text.transform.SetParent(null);
			Destroy(text.gameObject);
		}
		CurrentText = null;
		_textTemp.Clear();
		_texts.Clear();
		Locate.x = 0;
		Locate.y = 0;
	}

	public void RemoveFirstLine()
	{
		// The oldest line is destroyed and the rest are re-stacked from the top by replaying
		// ChangeLine, which leaves Locate just below the last remaining line.
		if (_texts.Count == 0)
		{
			Locate.x = 0;
			Locate.y = 0;
			CurrentText = null;
			return;
		}
		var t = _texts[0];
		_texts.RemoveAt(0);
		GameObject.Destroy(t.gameObject);
		Locate.x = 0;
		Locate.y = 0;
		for (int i = 0; i < _texts.Count; i++)
		{
			CurrentText = _texts[i];
			CurrentText.rectTransform.anchoredPosition = Locate;
			ChangeLine();
		}
		CurrentText = null;
	}

	public void ClearLinks()
	{
		foreach (var link in AllLinks)
		{
			GameObject.Destroy(link);
		}
		AllLinks.Clear();
	}

	public void HideDialog()
	{
		gameObject.SetActiveEx(false);
		if (UI.Menus)
		{
			UI.Menus.SetActiveEx(false);
		}
	}

	public void OnHideClick()
	{
		IsShow = false;
		HideDialog();
	}



	/// <summary>
	/// Each variant has its own child named "ChRect". The middle variant pins it top-centre and
	/// lifts it by two font sizes, e.g. 64 units at size 32.
	/// </summary>
	public void SwitchDialog(bool ismid)
	{
		IsMiddle = ismid;
		if (ismid)
		{
			NormalDialog.SetActiveEx(false);
			MidDialog.SetActiveEx(true);
			DialogFrame = MidDialog;
			ChRect = MidDialog.transform.Find("ChRect").GetComponent<RectTransform>();
			ChRect.pivot = new Vector2(0.5f, 1);
			ChRect.anchoredPosition = new Vector3(0, _fontSize * 2);
		}
		else
		{
			NormalDialog.SetActiveEx(true);
			MidDialog.SetActiveEx(false);
			DialogFrame = NormalDialog;
			ChRect = NormalDialog.transform.Find("ChRect").GetComponent<RectTransform>();

		}
		DialogFrame.SetActiveEx(true);
	}

	/// <summary>
	/// Same retargeting as SwitchDialog but leaves both frames' active states untouched.
	/// </summary>
	public void SwitchDialogNotHideDialog(bool ismid)
	{
		IsMiddle = ismid;
		if (ismid)
		{
			DialogFrame = MidDialog;
			ChRect = MidDialog.transform.Find("ChRect").GetComponent<RectTransform>();
			ChRect.pivot = new Vector2(0.5f, 1);
			ChRect.anchoredPosition = new Vector3(0, _fontSize * 2);
		}
		else
		{
			DialogFrame = NormalDialog;
			ChRect = NormalDialog.transform.Find("ChRect").GetComponent<RectTransform>();

		}
	}

	public bool IsShow = true;

	public void ShowDialog()
	{
		IsShow = true;
		gameObject.SetActiveEx(true);
		if (UI.Menus)
		{
			UI.Menus.SetActiveEx(true);
		}
	}

	/// <summary>
	/// Gives the index just before the closing tags a new line was given: "&lt;/size&gt;" is 7
	/// characters, "&lt;/color&gt;" 8, "&lt;/b&gt;" and "&lt;/i&gt;" 4 each. For example, with
	/// "&lt;b&gt;&lt;/b&gt;" and bold on, the length is 7, so the index is 3 and the insert lands
	/// between the tags.
	/// </summary>
	int IndexOfEndText()
	{
		int length = _textTemp.Length;
		if (_fontSize != _defFontSize)
			length -= 7;
		if (_fontColor != _defFontColor)
			length -= 8;
		if (_bold != _defBold)
			length -= 4;
		if (_italic != _defItalic)
			length -= 4;
		if (length < 0) length = 0;
		return length;
	}

	public bool PushCh(string ch)
	{
		if (CurrentText == null)
		{
			// A new line gets a top-left pivot at Locate, plus an open-and-close tag pair for each
			// style that differs from the default.
			_textTemp.Clear();
			var go = GameObject.Instantiate(Config.DefaultFont, ChRect);
			RectTransform rect = go.GetComponent<RectTransform>();
			CurrentText = go.GetComponent<UIText>();
			CurrentText.rectTransform.sizeDelta = new Vector2(ChRect.sizeDelta.x, 70);
			CurrentText.rectTransform.anchorMin = new Vector2(0, 1);
			CurrentText.rectTransform.anchorMax = new Vector2(0, 1);
			CurrentText.rectTransform.pivot = new Vector2(0, 1);
			CurrentText.horizontalOverflow = HorizontalWrapMode.Overflow;
			CurrentText.verticalOverflow = VerticalWrapMode.Overflow;
			CurrentText.rectTransform.anchoredPosition = Locate;

			if (IsMiddle)
			{
				CurrentText.alignment = Align;
				var outline = CurrentText.GetOrAddComponent<VELDEBEXOutline>();
				outline.effectColor = UnityEngine.Color.black;
			}

			_texts.Add(CurrentText);


			if (_fontColor != _defFontColor)
				_textTemp.Append("<color=#" + _fontColor.ToRGB() + ">");
			if (_fontSize != _defFontSize)
				_textTemp.Append("<size=" + _fontSize + ">");
			if (_bold != _defBold)
				_textTemp.Append("<b>");
			if (_italic != _defItalic)
				_textTemp.Append("<i>");

			if (_italic != _defItalic)
				_textTemp.Append("</i>");
			if (_bold != _defBold)
				_textTemp.Append("</b>");
			if (_fontSize != _defFontSize)
				_textTemp.Append("</size>");
			if (_fontColor != _defFontColor)
				_textTemp.Append("</color>");

			if (NeedFadeText)
			{
				// Lines made while fading start invisible and wait in ReadyFadeTexts for
				// FadeLines.
				var group = CurrentText.GetOrAddComponent<CanvasGroup>();
				group.alpha = 0;
				ReadyFadeTexts.Add((VELDEBEXText)CurrentText);
			}
		}
		var length = _textTemp.Length;
		var index = IndexOfEndText();
		_textTemp.Insert(index, ch);
		var newLen = _textTemp.Length;

		var chLen = newLen - length;
		CurrentText.text = _textTemp.ToString();
		if (UnChangeLineCh.IndexOf(ch) < 0)
		{
			// On overflow the character is taken back out. If the box is full, true is returned
			// with the character still queued; otherwise a new line is started and the same
			// character is pushed onto it.
			if (CurrentText.preferredWidth > ChRect.sizeDelta.x)
			{
				_textTemp.Remove(index, chLen);
				CurrentText.text = _textTemp.ToString();
				if (ChangeLine())
				{
					return true;
				}
				CurrentText = null;
				PushCh(ch);
			}
		}
		return false;
	}

	public bool ChangeLine()
	{
		Locate.x = 0;
		// Example: LineInterval 10 and a 40-high line move y to -50. With a 40-high default font
		// and an 80-high ChRect, 50 + 40 > 80, so the box counts as full.
		Locate.y -= LineInterval + CurrentText.preferredHeight;
		if (-Locate.y + Config.DefaultFont.GetComponent<UIText>().preferredHeight > ChRect.sizeDelta.y)
		{
			return true;
		}
		return false;
	}

	public void FadeLines(float time)
	{
		for (int i = 0; i < UI.Dialog.ReadyFadeTexts.Count; i++)
		{
			ActCanvasGroupFadeTo action = new ActCanvasGroupFadeTo();
			action.time = time;
			action.end = 1;
			action.run(ReadyFadeTexts[i].gameObject);
		}
		NeedFadeText = false;
		ReadyFadeTexts.Clear();
	}

	public int ChangePage(bool clear)
	{
		if (NeedFadeText)
		{
			FadeLines(0.3f);
			// FadeLines clears the flag, so it is set again and the new page's lines also start
			// hidden.
			NeedFadeText = true;
		}
		if (clear)
			ClearText();
		else
			RemoveFirstLine();
		if (_textChs.Length > 0)
		{
			Speaking = true;
			UpdateCh(true);
			// Example: Delay 0.1 gives 100 milliseconds.
			return (int)(Delay * 1000);
		}

		return 0;
	}

	public bool PushText(string v, bool skip = false)
	{

		DialogFrame.SetActiveEx(true);
		this._textChs.Append(v);
		return UpdateCh(skip);
	}

	private bool UpdateCh(bool skip = false)
	{
		if(!Speaking)
			return false;

		if (this._textChs.Length > 0)
		{
			var chLen = 1;
			bool ret = PushCh(this._textChs[0].ToString());
			// A full box leaves the character at the head of _textChs, so it is retried after
			// ChangePage.
			if (ret)
			{
				Speaking = false;
			}
			else
			{
				this._textChs.Remove(0, chLen);
				if (_textChs.Length > 0 && Speaking)
				{
					// Skip recurses until the queue empties or the box fills. Otherwise the next
					// character is scheduled by method name after Delay seconds, so UpdateCH must
					// keep that exact name.
					if (skip)
					{
						UpdateCh(skip);
					}
					else
					{
						Invoke("UpdateCH", this.Delay);
					}
				}
			}
			return ret;
		}
		return false;
	}

	void UpdateCH()
	{
		UpdateCh();
	}

	public void ResetFont()
	{
		_fontColor = _defFontColor;
		_fontSize = _defFontSize;
		_italic = _defItalic;
		_bold = _defBold;
	}

	public void SetFontColor(Color color)
	{
		// A tag pair is inserted only when the value changes, so repeated calls with the same
		// value add no markup.
		if (color != _fontColor)
		{
			var index = IndexOfEndText();
			_textTemp.Insert(index, "<color=#" + color.ToRGB() + "></color>");
		}
		_fontColor = color;
	}

	public void SetFontSize(int size)
	{
		if (size != _fontSize)
		{
			var index = IndexOfEndText();
			_textTemp.Insert(index, "<size=" + size + "></size>");
		}
		_fontSize = size;
	}

	public void SetFontItalic(bool v)
	{
		if (v != _italic)
		{
			var index = IndexOfEndText();
			_textTemp.Insert(index, "<i></i>");
		}
		_italic = v;
	}

	public void SetFontBold(bool v)
	{
		if (v != _bold)
		{
			var index = IndexOfEndText();
			_textTemp.Insert(index, "<b></b>");
		}
		_bold = v;
	}

	public void SetNamePos(Vector3 pos)
	{
		// Only x is taken from pos; the frame keeps its own y and z.
		var locate = NameFrame.transform.localPosition;
		locate.x = pos.x;
		NameFrame.transform.localPosition = locate;
	}

}
}

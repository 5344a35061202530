/*
 * Shows the current operating activity's rules one page at a time as dialog text over a Live2D
 * background figure. Start loads the rules for the activity's type and shows the first one. Each
 * Next call shows the following rule, and the call after the last rule closes the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AVG;
using UnityEngine;

public class BossActivityExplainView : ViewController
{
	public Dialog dialog;
	public Live2DRole role;
	public UIImage icon;
	List<RuleConfig> rules;
	
	private int index;
	
	public override ViewQueue MyViewQueue
	{
		get
		{
			return ViewQueue.MasterView;
		}
	}

	public override AidViewType MyAidType
	{
		get
		{
			return AidViewType.None;
		}
	}

	void Start()
	{
		Navigation.Bg.SetLive2d(ConfigModel<EnemyInfoConfig>.Get(3101), role.Rect().anchoredPosition.x, false, "BG", 1);		var act = ModelMgr.GetInstance().GetModel<OperateActivityData>().currAct;
		rules = RuleConfig.GetByActType(act.type);
		if (rules.Count > 0)
		{
			Next();
		}
	}

	public void Next()
	{
		StartCoroutine(DelayNext());
	}

	private IEnumerator DelayNext()
	{
		// Waits one frame at a time until the default font is set, before pushing any text.
		while (!Config.DefaultFont)
		{
			yield return null;
		}

		// index counts the pages shown. Example: with 3 rules, calls one to three show rules 0 to
		// 2, and the fourth call closes the view.
		if (index < rules.Count)
		{
			var rule = rules[index];
			// A rule without a picture leaves the previous icon in place.
			if (!string.IsNullOrEmpty(rule.pic))
			{
				icon.spriteInfo = rule.GetIcon();
				icon.SetNativeSize();
			}
			dialog.ClearText();
			var text = LocalizationMgr.I.GetLanguage(rule.rule_description);
			dialog.PushText(text);
		}
		else if (index == rules.Count)
		{
			OnCloseClick();
		}

		index++;
	}
}

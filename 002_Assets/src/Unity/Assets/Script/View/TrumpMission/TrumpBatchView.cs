/*
 * Confirmation dialog for selling or breaking down a batch of trumps. SetModelsForBatch stores the
 * trumps and mode, sets the titles and reward grid spacing, and works out the resulting rewards.
 * It then hands both lists to the child pages, which RefreshUI reloads. Confirm sends the matching
 * trump request, and the open animation pops the panel slightly larger and back.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrumpBatchView : ViewController
{
	public TrumpBatchSelectedPage SelectedPage;

	public TrumpBatchGetPage GetPage;

	public UIText TitleText;

	public UIText TipText;

	public Transform AniTrans;

	private List<TrumpModel> _models;

	private TrumpBatchType batchType;

	/// <summary>
	/// Shared by reference with GetPage, so the entries added here are what its grid shows.
	/// </summary>
	private List<CRUnit> _GetModels = new List<CRUnit>();

	private Dictionary<int, CRUnit> _rewardModels = new Dictionary<int, CRUnit>();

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

	public override void RefreshUI()
	{
		base.RefreshUI();
		this.SelectedPage.RefreshUI();
		this.GetPage.RefreshUI();
	}

	public void SetModelsForBatch(List<TrumpModel> models, TrumpBatchType bathtype)
	{
		this._models = models;
		this.batchType = bathtype;
		switch (this.batchType)
		{
		case TrumpBatchType.Sell:
			this.GetPage.Gird.CellOffset = new Vector2(90f, 40f);
			this.TitleText.text = TextConfig.Tr(10500005);
			this.TipText.text = TextConfig.Tr(10500006);
			break;
		case TrumpBatchType.Broken:
			this.GetPage.Gird.CellOffset = new Vector2(90f, 0f);
			this.TitleText.text = TextConfig.Tr(10500007);
			this.TipText.text = TextConfig.Tr(10500008);
			break;
		}
		// Rewards are built before the lists are handed on, so GetPage receives the filled list.
		this.SetRewardModels();
		this.SelectedPage.SetModelsForSelected(models);
		this.GetPage.SetModels(this._GetModels);
	}

	private void SetRewardModels()
	{
		this._rewardModels.Clear();
		TrumpBatchType trumpBatchType = this.batchType;
		if (trumpBatchType == TrumpBatchType.Sell)
		{
			this.BatchSell();
		}
		else
		{
			// Any other batch type adds no rewards.
			if (trumpBatchType != TrumpBatchType.Broken)
			{
				return;
			}
			this.BatchBroken();
		}
	}

	private void BatchSell()
	{
		CRUnit cRUnit = new CRUnit();
		cRUnit.type = CRUnit.Type.gold;
		cRUnit.num = 0;
		foreach (TrumpModel current in this._models)
		{
			// Each trump adds the gold amount ExtraType.GetRarity picks from the sell-gold config
			// for its rarity. For example, three trumps worth 10, 10 and 50 give one gold unit of
			// 70.
			int rarity = ExtraType.GetRarity(ConfigModel<GameConfigConfig>.User.TrumpSellGold, current.Config.rarity);
			cRUnit.num += rarity;
		}
		this._GetModels.Add(cRUnit);
	}

	private void BatchBroken()
	{
		foreach (TrumpModel current in this._models)
		{
			List<CRUnit> decompose = current.Config.Decompose;
			foreach (CRUnit current2 in decompose)
			{
				this.AddReward(current2);
			}
		}
		// Merged totals are appended in dictionary order, one unit per distinct id.
		foreach (KeyValuePair<int, CRUnit> current3 in this._rewardModels)
		{
			this._GetModels.Add(current3.Value);
		}
	}

	private void AddReward(CRUnit unit)
	{
		CRUnit cRUnit = null;
		// Units are merged by id alone, so the type kept is that of the first unit seen with that
		// id. For example, two decompose entries of id 7 with counts 3 and 2 become one id 7 unit
		// of 5.
		if (this._rewardModels.ContainsKey(unit.id))
		{
			cRUnit = this._rewardModels[unit.id];
		}
		else
		{
			cRUnit = new CRUnit();
			this._rewardModels[unit.id] = cRUnit;
			cRUnit.type = unit.type;
			cRUnit.id = unit.id;
		}
		cRUnit.num += unit.num;
	}

	public void OnClickConfirm()
	{
		switch (this.batchType)
		{
		case TrumpBatchType.Sell:
			TrumpRequest.TrumpSell(this._models);
			break;
		case TrumpBatchType.Broken:
			TrumpRequest.TrumpDecompose(this._models);
			break;
		}
	}

	public void OnClickCancel()
	{
		this.OnCloseClick();
	}

	private void __Trump_Sell()
	{
		TextChangedView.AddChangedAndShow(TextConfig.Tr(10200013));
		this.OnCloseClick();
	}

	private void __Trump_Decompose()
	{
		TextChangedView.AddChangedAndShow(TextConfig.Tr(10200014));
		this.OnCloseClick();
	}

	public void OnViewOpenBegan()
	{
		// Scales up to 1.1 over 0.1 seconds, then back to normal size over 0.08 seconds.
		this.AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(delegate
		{
			this.AniTrans.DOScale(Vector3.one, 0.08f);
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

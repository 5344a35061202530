/*
 * Store cell for one goods entry, showing its icon, its name, and its price with the coin icon.
 * The buy button is enabled only when the model can be bought and the player holds at least the
 * price in that currency.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreSkinIcon : TableViewCell {
	public Image BigIcon;
	public UIImage Icon;
	public VELDEBEXText Name;
	public VELDEBEXText Price;
	public UIImage PriceType;
	public VELDEBEXButton BuyBtn;
	public VELDEBEXText Count;

	StoreModel _model;


	public void SetModel(StoreModel model)
	{
		_model = model;

		Icon.spriteInfo = _model.Config.GetIcon();
		Name.text = _model.Config.goods_name;

		CRUnit cost = _model.Config.Cost.Unit;
		Price.text = cost.num.ToString();

		PriceType.spriteInfo = _model.Config.GetCoinIcon();
		long current = PlayerModel.GetCount(cost.type);

		int rest = _model.Rest;

		// Example: with a price of 100, holding 100 enables the button and holding 99 disables it.
		bool isEnought = _model.CanBuy && !(current < cost.num);
		BuyBtn.SetEnabled(isEnought);
	}

	public void OnDetail()
	{
		if (_model.Config.Reward.Unit.type != CRUnit.Type.skin)
			return;
	}

	public void OnBuyItem()
	{
		OnCellClick();
	}

	
}

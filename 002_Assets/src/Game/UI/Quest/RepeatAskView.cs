/*
 * Dialog for picking a repeat battle count: the count stays between 1 and the runs current AP pays
 * for, the total cost is shown beside it, and confirming writes the count and the stop-on-fail
 * toggle into BattleHelper before opening team selection.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RepeatAskView : ViewController
{
	public VELDEBEXInputField Num;
	public Toggle toggle;
	public VELDEBEXText have;
	public VELDEBEXText cost;

	private int min, max, value;

    private int _costNum;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    private void Start()
	{
        toggle.isOn = BattleHelper.StopRepeatWithFaild;
        have.text = PlayerModel.ap.ToString();
	}

    public void SetModel(int costNum)
    {
        _costNum = costNum;
        min = 1;
        // Integer division: 25 AP at cost 6 gives max 4 and a shown cost of 24.
        max = value = PlayerModel.ap / costNum;
        Num.text = max.ToString();
        cost.text = (_costNum * value).ToString();
    }

	public void OnValueChange(string v)
	{
        value = v.ToInt();
		if (value < min)
		{
			value = min;
			Num.text = value.ToString();
		}
		if (value > max)
		{
			value = max;
			Num.text = value.ToString();
		}
        cost.text = (_costNum * value).ToString();
    }

	/// <summary>
	/// Only the upper bound is applied on add, and only the lower bound on minus.
	/// </summary>
	public void OnAddClick()
	{
		value++;
		if (value > max)
		{
			value = max;
		}
		Num.text = value.ToString();
        cost.text = (_costNum * value).ToString();
    }

	public void OnMinusClick()
	{
		value--;
		if (value < min)
		{
			value = min;
		}
		Num.text = value.ToString();
        cost.text = (_costNum * value).ToString();
    }

	public void OnMultyClick()
	{
        BattleHelper.StopRepeatWithFaild = toggle.isOn;
        BattleHelper.NextRepeatStop = false;
        BattleHelper.RepeatBattle = value;
        ViewController.Navigation.OpenViewAsync<TeamChooseView>();
	}
}

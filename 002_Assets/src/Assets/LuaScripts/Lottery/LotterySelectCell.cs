/*
 * A pool-selection table cell whose click opens LotteryMainView asynchronously, then passes the
 * cell's Index to that view's SetModel once it has loaded.
 */
using UnityEngine;


/// <summary>
/// 卡池选择行
/// </summary>
public class LotterySelectCell : TableViewCell
{
    public UnityEngine.UI.Text Name;
    public UIImage Bg;

	// Use this for initialization
	void Start () {
		
	}

    public void OnLotteryPoolClick()
    {
        ViewController.Navigation.OpenViewAsync<LotteryMainView>(true, ret =>
        {
            var view = ret as LotteryMainView;
            view.SetModel(Index);
        });

    }
}

/*
 * Dialog for searching for a multi-boss by typed text. OnOkClick sends a search for non-empty
 * input or shows a message. __Boss_Search closes this dialog and opens the enter view with
 * MultyBossUser.Search.
 */
using UnityEngine;

public class MultyBossSearchView : ViewController
{
    public VELDEBEXInputField Input;
	public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    void Start()
    {
        
    }

    public void OnOkClick()
    {
        // Empty input never reaches the server; the player gets a text message instead.
        if (Input.text.Length > 0)
        {
            MultyBossRequest.Search(Input.text);
        }
        else
        {
            var str = TextConfig.Tr(10200087);
            TextChangedView.AddChangedAndShow(str);
        }
    }

    public void __Boss_Search()
    {
        OnCloseClick();
        Navigation.OpenViewAsync<MultyBossEnterView>(false, (ret) => 
        {
            var view = ret as MultyBossEnterView;
            view.SetModel(MultyBossUser.Search);
        });
    }
}

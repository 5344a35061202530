/// <summary>
/// 突破材料已进化过时的二次确认
/// </summary>
public class TrumpBreakConfirmView : ViewController
{
    public TrumpIconNew Trump;
    public UIText TrumpName;
    public UIImage[] Stars;

    TrumpModel _model;
    AlertTrueCallback _onConfirm;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    /// <summary>
    /// Only stores the model and callback; RefreshUI reads _model, so this must be called before
    /// the view is refreshed.
    /// </summary>
    public void CheckBreak(TrumpModel model, AlertTrueCallback onConfirm)
    {
        _model = model;
        _onConfirm = onConfirm;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        Trump.SetModel(_model, TrumpSortType.Evo);
        TrumpName.text = _model.Config.trump_name;
        for (int i = 0; i < Stars.Length; i++)
        {
            // Image i gets GetStarIcon(true) when i is below the card's star count: 3 stars over 5
            // images marks images 0 to 2.
            Stars[i].spriteInfo = GameImageTool.GetStarIcon(i < _model.star);
        }
    }

    public void OnClickConfirm()
    {
        OnCloseClick();
        if (_onConfirm != null)
        {
            _onConfirm();
        }
    }

    /// <summary>
    /// Cancel closes without the callback, so the callback runs only on confirm.
    /// </summary>
    public void OnClickCancel()
    {
        OnCloseClick();
    }
}

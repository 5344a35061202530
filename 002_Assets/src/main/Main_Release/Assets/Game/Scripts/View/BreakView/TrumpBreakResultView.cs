/// <summary>
/// 卡牌突破结果
/// </summary>
public class TrumpBreakResultView : ViewController
{
    public TrumpIconNew Trump;
    public UIText TrumpName;
    public UIImage[] OldStars;
    public UIImage[] NewStars;
    public UIText Hp;
    public UIText Atk;
    public UIText Spd;

    TrumpModel _model;
    int _oldStar;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    /// <summary>
    /// Reads the model from TrumpRequest._model at call time and keeps the earlier star count, so
    /// the old and new rows can be shown side by side.
    /// </summary>
    public void SetTrumpInfo(int oldStar)
    {
        _model = TrumpRequest._model;
        _oldStar = oldStar;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        Trump.SetModel(_model, TrumpSortType.Evo);
        TrumpName.text = _model.Config.trump_name;
        // Each row marks its first N images: with oldStar 2 and a model now at 3 stars, images 0-1
        // of the old row and 0-2 of the new row get GetStarIcon(true).
        for (int i = 0; i < OldStars.Length; i++)
        {
            OldStars[i].spriteInfo = GameImageTool.GetStarIcon(i < _oldStar);
        }
        for (int i = 0; i < NewStars.Length; i++)
        {
            NewStars[i].spriteInfo = GameImageTool.GetStarIcon(i < _model.star);
        }
        Hp.text = _model.Hp.ToString();
        Atk.text = _model.Atk.ToString();
        Spd.text = _model.Spd.ToString();
    }
}

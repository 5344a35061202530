/*
 * Dialog that lets the user pick values from two option groups and returns both selections through
 * a callback. Its size adapts to how many options each group has. SetViewInfo is called first: it
 * looks up the option strings for each sort type, copies the preselected indices and fills the two
 * choosers. It then resizes the background and both panels and moves the second panel below the
 * first. The choosers report changes through ChooseType1 and ChooseType2, which replace the stored
 * lists; OnConfirm passes those lists to the callback and closes only when each holds a value.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MultiSortView : ViewController
{


    /// <summary>
    /// Grid cell size for both choosers; the negative y is made positive with Mathf.Abs in the
    /// height math, and RowCount is used as the number of cells per grid row.
    /// </summary>
    public Vector2 CellSize = new Vector2(158, -73f);
    public int RowCount = 3;

    public MultiChooser Sort1Type;
    public MultiChooser Sort2Type;
    public RectTransform BGTrans;
    public RectTransform Sort1Trans;
    public RectTransform Sort2Trans;
    public Transform AniTrans;
    private string[] Sort1Infos;
    private string[] Sort2Infos;
    private List<int> _sort1Value = new List<int>();
    private List<int> _sort2Value = new List<int>();
    private MultiChooseConfirm _callBack;


    private static GameObject _sortViewGo;
    private static Transform _sortTrans;

    /// <summary>
    /// Fixed heights for the dialog frame and for each group's header strip; the rows of cells are
    /// added on top of these.
    /// </summary>
    private int BGHeight = 280;
    private int Sort1Height = 22;
    private int Sort2Height = 22;
    private Vector3 _rotation = Vector3.forward * 20;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public void SetViewInfo(SortType table, List<int> sort1, List<int> sort2, MultiChooseConfirm callBack, SortType secondType = SortType.UpDown)
    {
        Sort1Infos = SortstringConfig.GetStrings(table);
        Sort2Infos = SortstringConfig.GetStrings(secondType);
        // Copies, so edits to the working lists do not change the caller's lists; a null argument
        // throws here.
        _sort1Value = new List<int>(sort1);
        _sort2Value = new List<int>(sort2);

        if (Sort1Infos != null)
        {
            Sort1Type.SetTabText(table == SortType.MailType ? "#$dbc15a0c$#" : "#$fac4248e$#");
            Sort1Type.ColumnCount = RowCount;
            Sort1Type.CellSize = CellSize;
            Sort1Type.SetChooseState(Sort1Infos, _sort1Value);
        }
        if (Sort2Infos != null)
        {
            Sort2Type.SetTabText("#$18fdf971$#");
            Sort2Type.ColumnCount = RowCount;
            Sort2Type.CellSize = CellSize;
            Sort2Type.SetChooseState(Sort2Infos, _sort2Value);
        }

        var sizeDelt = BGTrans.sizeDelta;
        sizeDelt.y = GetBGHeight();
        BGTrans.sizeDelta = sizeDelt;

        var sortsize1 = Sort1Trans.sizeDelta;
        // A sort type with no strings gives length 0, so its panel gets only the 22-unit header
        // height.
        sortsize1.y = GetSort1Height(Sort1Infos != null ? Sort1Infos.Length : 0);
        Sort1Trans.sizeDelta = sortsize1;

        var sortsize2 = Sort2Trans.sizeDelta;
        sortsize2.y = GetSort2Height(Sort2Infos != null ? Sort2Infos.Length : 0);
        Sort2Trans.sizeDelta = sortsize2;

        var position2 = Sort2Trans.anchoredPosition;
        // Shifts the second panel down from its current position by the first panel's extra rows:
        // with 7 options the first panel is 241 high, so y changes by -241 + 22 + 73 = -146, two
        // rows of 73.
        position2.y = position2.y - sortsize1.y + Sort1Height - CellSize.y;
        Sort2Trans.anchoredPosition = position2;

        _callBack = callBack;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
    }
    public void OnConfirm()
    {
        // Both groups need at least one chosen value; otherwise a message is shown and the dialog
        // stays open.
        if (_sort1Value.Count < 1 || _sort2Value.Count < 1)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200053));
            return;
        }
        if (_callBack != null)
        {
            _callBack(_sort1Value, _sort2Value);
        }
        OnCloseClick();
    }

    public float GetBGHeight()
    {
        float height = BGHeight;
        var sort1 = GetSort1Height(Sort1Infos != null ? Sort1Infos.Length : 0);
        var sort2 = GetSort2Height(Sort2Infos != null ? Sort2Infos.Length : 0);
        height += sort1;
        height += sort2;
        return height;
    }

    public float GetSort1Height(int length)
    {
        float height = Sort1Height;
        // Rounds up to whole rows, e.g. 7 options with RowCount 3 gives 2 rows plus a partial one,
        // so 3 rows and 22 + 73 * 3 = 241.
        var row = length / RowCount;
        var column = length % RowCount;
        if (column != 0)
        {
            row += 1;
        }
        height += Mathf.Abs(CellSize.y) * row;
        return height;
    }

    public float GetSort2Height(int length)
    {
        float height = 22f;
        var row = length / RowCount;
        var column = length % RowCount;
        if (column != 0)
        {
            row += 1;
        }
        height += Mathf.Abs(CellSize.y) * row;
        return height;
    }
    public override void OnCloseClick()
    {
        base.OnCloseClick();
    }

    public void ChooseType1(List<int> typelist)
    {
        // Keeps the passed list itself, not a copy, so OnConfirm hands that same list to the
        // callback.
        _sort1Value = typelist;
    }

    public void ChooseType2(List<int> typelist)
    {
        _sort2Value = typelist;
    }

    public void OnViewOpenBegan()
    {
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() => { AniTrans.DOScale(Vector3.one, 0.08f); });
        // After starting the pop-in scale tween, dispatches a synthetic pointer click to any
        // IPointerClickHandler on this object.
        ExecuteEvents.Execute<IPointerClickHandler>(gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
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

/*
 * Dialog with a single group of tab options where the user picks one index, which is returned
 * through a callback on confirm. SetViewInfo builds one tab per option string, chooses the cell
 * layout, preselects the given index and sizes the background and option panel to the row count.
 * OnClickTab1 then tracks the current pick until OnConfirm passes it on and closes the view.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SingleSortView : ViewController
{


    public Vector2 CellSize = new Vector2(158, -73f);
    public Vector2 BigCellSize = new Vector2(206, -73f);
    public int RowCount = 3;

    public TabHeader Sort1Type;
    public RectTransform BGTrans;
    public RectTransform Sort1Trans;
    public Transform AniTrans;
    private string[] Sort1Infos;
    private int _sort1Value;
    private UnityAction<int> _callBack;


    private static GameObject _sortViewGo;
    private static Transform _sortTrans;

    private int BGHeight = 236;
    private int Sort1Height = 22;
    private Vector3 _rotation = Vector3.forward * 20;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public void SetViewInfo(SortType table, int sort1, UnityAction<int> callBack)
    {
        Sort1Infos = SortstringConfig.GetStrings(table);
        _sort1Value = sort1;

        // num stays 0 when the sort type has no strings, so the panel is sized for its header
        // alone.
        var num = 0;
        TabTarget[] tabTargets = null;
        if (Sort1Infos != null)
        {
            num = Sort1Infos.Length;
            tabTargets = new TabTarget[num];
            for (int i = 0; i < num; i++)
            {
                tabTargets[i] = new TabTarget() { TabHeadString = Sort1Infos[i] };
            }
            Sort1Type.TabTargets = tabTargets;
            // Fewer than three options use the wider cell and a 44-unit horizontal offset; heights
            // still come from CellSize, whose y equals BigCellSize's.
            if (num < 3)
            {
                Sort1Type.OffSet = new Vector2(44, 0);
                Sort1Type.CellSize = BigCellSize;
            }
            else
            {
                Sort1Type.CellSize = CellSize;
            }
            Sort1Type.ColumnCount = RowCount;
            Sort1Type.TabIndex = _sort1Value;
        }

        var sizeDelt = BGTrans.sizeDelta;
        // With 5 options and RowCount 3, GetSort1Height gives 22 + 73 * 2 = 168 and the background
        // becomes 236 + 168 = 404.
        sizeDelt.y = GetBGHeight();
        BGTrans.sizeDelta = sizeDelt;

        var sortsize1 = Sort1Trans.sizeDelta;
        sortsize1.y = GetSort1Height(num);
        Sort1Trans.sizeDelta = sortsize1;
        _callBack = callBack;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
    }

    public void OnClickTab1(int index, GameObject go)
    {
        // Only the index is kept; the callback gets the last clicked tab, or the initial sort1 if
        // no tab was clicked.
        _sort1Value = index;
    }
    public void OnConfirm()
    {
        if (_callBack != null)
        {
            _callBack.Invoke(_sort1Value);
        }
        OnCloseClick();
    }

    public float GetBGHeight()
    {
        float height = BGHeight;
        var sort1 = GetSort1Height(Sort1Infos != null ? Sort1Infos.Length : 0);
        height += sort1;
        return height;
    }

    public float GetSort1Height(int length)
    {
        float height = Sort1Height;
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

    public void OnViewOpenBegan()
    {
        // Pops the panel to 110% over 0.1 seconds, then back to full size over 0.08 seconds.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() => { AniTrans.DOScale(Vector3.one, 0.08f); });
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

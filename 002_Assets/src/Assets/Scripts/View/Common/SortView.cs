/*
 * A dialog with two grids of sort options, a primary category list and a secondary order list.
 * Both lists are filled from SortstringConfig strings by SetViewInfo, which also resizes the
 * background and both grids to fit the number of rows. Tab clicks only record the chosen indexes.
 * OnConfirm hands both indexes to the stored callback and then closes, so closing any other way
 * discards the choice. SetViewInfo has to be called before the height helpers, which read the
 * stored string arrays.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SortView : ViewController
{
    public TabHeader Sort1Type;
    public TabHeader Sort2Type;
    public RectTransform BGTrans;
    public RectTransform Sort1Trans;
    public RectTransform Sort2Trans;
    public Transform AniTrans;

    /// <summary>
    /// Base heights in UI units; the grid rows are added on top of these.
    /// </summary>
    private int BGHeight = 236;
    private int Sort1Height = 22;
    private int Sort2Height = 22;

    /// <summary>
    /// The negative y makes rows stack downward. The height helpers use its absolute value, 73 per
    /// row.
    /// </summary>
    public Vector2 CellSize = new Vector2(190, -73);
    public int RowCount = 3;

    private string[] Sort1Infos;
    private string[] Sort2Infos;

    private int _sort1Value;
    private int _sort2Value;
    Vector3 _rotation = Vector3.forward * 20;
    UnityAction<int, int> _callBack;

    private static GameObject _sortViewGo;
    private static Transform _sortTrans;

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    /// <summary>
    /// Initial indexes select the starting tabs, and the callback receives the final indexes on
    /// confirm.
    /// </summary>
    public void SetViewInfo(SortType table, int sort1, int sort2, UnityAction<int, int> callBack, SortType secondType = SortType.UpDown)
    {
        //第一排分类
        Sort1Infos = SortstringConfig.GetStrings(table);
        //第2排分类
        Sort2Infos = SortstringConfig.GetStrings(secondType);

        _sort1Value = sort1;
        _sort2Value = sort2;

        int length = 0;
        TabTarget[] tabList = null;

        if (Sort1Infos != null)
        {
            length = Sort1Infos.Length;

            tabList = new TabTarget[length];

            for (int i = 0; i < length; i++)
            {
                tabList[i] = new TabTarget() { TabHeadString = Sort1Infos[i] };
            }

            Sort1Type.TabTargets = tabList;
            Sort1Type.ColumnCount = RowCount;
            Sort1Type.CellSize = CellSize;
            Sort1Type.TabIndex = _sort1Value;
        }

        if (Sort2Infos != null)
        {
            length = Sort2Infos.Length;

            tabList = new TabTarget[length];

            for (int i = 0; i < length; i++)
            {
                tabList[i] = new TabTarget() { TabHeadString = Sort2Infos[i] };
            }

            Sort2Type.ColumnCount = RowCount;
            Sort2Type.CellSize = CellSize;

            //如果只有两个就需要居中（不这样做就是左对齐）
            if (Sort2Infos.Length < 3)
            {
                Sort2Type.OffSet = new Vector2(CellSize.x * 0.5f, 0f);
            }

            Sort2Type.TabTargets = tabList;
            Sort2Type.TabIndex = _sort2Value;
        }

        // Sizes are recomputed from the current lists every call, so reusing the view with
        // different tables resizes it.
        Vector2 bgSize = BGTrans.sizeDelta;
        bgSize.y = GetBGHeight();
        BGTrans.sizeDelta = bgSize;

        Vector2 sortSize = Sort1Trans.sizeDelta;
        sortSize.y = GetSort1Height(Sort1Infos.Length);
        Sort1Trans.sizeDelta = sortSize;

        sortSize = Sort2Trans.sizeDelta;
        sortSize.y = GetSort2Height(Sort2Infos.Length);
        Sort2Trans.sizeDelta = sortSize;

        _callBack = callBack;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
    }

    /// <summary>
    /// Only records the index; nothing is reported until OnConfirm.
    /// </summary>
    public void OnClickTab1(int index, GameObject go)
    {
        _sort1Value = index;
    }

    public void OnClickTab2(int index, GameObject go)
    {
        _sort2Value = index;
    }

    public void OnConfirm()
    {
        if (_callBack != null)
        {
            _callBack(_sort1Value, _sort2Value);
        }

        OnCloseClick();
    }

    /// <summary>
    /// Adds the fixed 236 to both grid heights. For example, 5 primary entries give 168 and 2
    /// secondary entries give 95, for a total of 499.
    /// </summary>
    public float GetBGHeight()
    {
        float height = BGHeight;
        float value = 0;

        value = GetSort1Height(Sort1Infos.Length);
        height += value;

        value = GetSort2Height(Sort2Infos.Length);
        height += value;

        return height;
    }

    /// <summary>
    /// Row count is the ceiling of entries over RowCount, taken from Sort1Infos rather than the
    /// argument. For example, 5 entries in 3 columns give 2 rows, so 22 + 73 × 2 = 168.
    /// </summary>
    public float GetSort1Height(int length)
    {
        float height = Sort1Height;

        int row = Sort1Infos.Length / RowCount;
        int rest = Sort1Infos.Length % RowCount;
        if (rest != 0)
        {
            row++;
        }

        height += Mathf.Abs(CellSize.y) * row;

        return height;
    }

    /// <summary>
    /// Same ceiling-row calculation as GetSort1Height, applied to Sort2Infos.
    /// </summary>
    public float GetSort2Height(int length)
    {
        float height = Sort2Height;

        int row = Sort2Infos.Length / RowCount;
        int rest = Sort2Infos.Length % RowCount;
        if (rest != 0)
        {
            row++;
        }

        height += Mathf.Abs(CellSize.y) * row;

        return height;
    }

    #region implemented abstract members of ViewController
    public override void OnCloseClick()
    {
        base.OnCloseClick();
    }
    #endregion

    #region Animation

    /// <summary>
    /// Overshoots to 1.1 scale over 0.1 s, then settles back to 1 over 0.08 s.
    /// </summary>
    public void OnViewOpenBegan()
    {
        //执行动画
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() =>
        {
            AniTrans.DOScale(Vector3.one, 0.08f);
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

    #endregion
}

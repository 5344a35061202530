/// <summary>
/// 留言板回复列表
/// </summary>
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reply list placed inside an open board row. SetModel must run before RefreshUI, because the row
/// count and sizes come from it.
/// </summary>
public class RepliedListPage : ViewController, ITableViewDataSource
{
    /// <summary>
    /// StartSize.x is the panel's fixed width during the height animation in ChatRoomView.
    /// </summary>
    public static Vector2 StartSize = new Vector2(812, 0);
    public static Vector2 EndSize = new Vector2(812, 470);
    /// <summary>
    /// The grid's width, and the cap on its height.
    /// </summary>
    public static Vector2 GridSize = new Vector2(760, 450);

    #region Editor Data
    public ChangeRectSize ChangeSize;
    public TableViewController Grid;
    public RectTransform GridTrans;
    #endregion

    #region Inner Data
    private ChatBoardModel _model;
    private List<ChatBoardModel> _models;
    private RepliedBoardIcon currentIcon;
    /// <summary>
    /// Row sizes keyed by row index, rebuilt by InitCellSize each time SetModel runs.
    /// </summary>
    private Dictionary<int, Vector2> _cellSizes = new Dictionary<int, Vector2>();
    private float _height;
    #endregion

    #region Override

    public override ViewQueue MyViewQueue
    {
        get
        {
            return ViewQueue.ViewPage;
        }
    }
    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.None;
        }
    }

    #endregion

    /// <summary>
    /// 设置回复列表数据
    /// </summary>
    /// <param name="model"></param>
    /// <param name="HeightReduce">要减少的高度</param>
    /// <returns>Grid的高度</returns>
    public float SetModel(ChatBoardModel model, float HeightReduce)
    {
        _model = model;
        // Needs a non-null RepliedList; ShowRepliedList requests it first when it is missing.
        _models = model.RepliedList;

        InitCellSize();

        // The height is capped twice: at GridSize.y inside InitCellSize, then at 610 minus the row
        // height passed in. For example, three text replies and one emote total 580, which is
        // capped to 450. With HeightReduce 200 the cap is 410, so the grid is 410 high and 430 is
        // returned.
        float maxHeight = 610 - HeightReduce;
        if (_height >= maxHeight)
        {
            _height = maxHeight;
        }

        GridTrans.sizeDelta = new Vector2(GridSize.x, _height);

        // The 20 extra units are padding, and they are part of the panel height ChatRoomView
        // animates to.
        return _height + 20;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();

        Grid.Reload();
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        // The previously clicked row's delete button is hidden first, unless that row object has
        // been disabled.
        if (currentIcon != null && currentIcon.isActiveAndEnabled)
        {
            currentIcon.ShowDelBtn(false);
        }

        currentIcon = cell as RepliedBoardIcon;
        currentIcon.ShowDelBtn(true);
    }

    public int OnCellCountGet(TableViewController table)
    {
        if (_models == null)
        {
            return 0;
        }

        return _models.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        // Unknown indices, such as a reply of an unlisted type, get a zero size.
        if (_cellSizes.ContainsKey(index))
        {
            return _cellSizes[index];
        }

        return Vector2.zero;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as RepliedBoardIcon).SetModel(_models[cell.Index]);
    }

    /// <summary>
    /// 初始化Cell的尺寸
    /// </summary>
    void InitCellSize()
    {
        // Starts empty so that sizes from a previous board don't linger.
        _cellSizes.Clear();
        _height = 0;
        for (int i = 0, count = _models.Count; i < count; i++)
        {
            var model = _models[i];
            switch (model.type)
            {
                case MessageBoardType.Emoji:
                    _cellSizes.Add(i, RepliedBoardIcon.EmoteCellSize);
                    _height += RepliedBoardIcon.EmoteCellSize.y; break;
                case MessageBoardType.String:
                    _cellSizes.Add(i, RepliedBoardIcon.TextCellSize);
                    _height += RepliedBoardIcon.TextCellSize.y; break;
                case MessageBoardType.Cancel:
                    _cellSizes.Add(i, RepliedBoardIcon.DelCellSize);
                    _height += RepliedBoardIcon.DelCellSize.y; break;
            }
        }

        if (_height > GridSize.y)
        {
            _height = GridSize.y;
        }
    }
    public float GetHeight()
    {
        return _height + 20;
    }
    /// <summary>
    /// Reloads the rows only; the size cache and the height change only when SetModel runs again.
    /// </summary>
    public void __Message_DelMessage()
    {
        Grid.Reload();
    }
}

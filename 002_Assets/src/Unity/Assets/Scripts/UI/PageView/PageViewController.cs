/*
 * Drives a horizontal pager that reuses three PageViewCell objects (current, left and right) for
 * any number of pages. Touch handlers move the Content object. When a drag or move ends, a move of
 * Content is run whose end callback, UpdateCurrentPage, rotates the three cell references by the
 * sign of Content's offset. It then snaps everything back to zero and fires OnPageChange so
 * listeners fill each cell for its page index. Optional page-point tips are laid out below the
 * view and the tip for PageIndex is marked selected. _isDraging and _isAnimaing are set by the
 * touch and move methods and cleared only in UpdateCurrentPage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using AVG;

public class PageViewController : MonoBehaviour
{ 
    public GameObject Content;
    public GameObject PagePrefab;
    public PagePointTip PagePoint;
    public Vector2 PagePointSize;
    public Vector2 PagePointOffSet;
    /// <summary>
    /// Zero-based index of the shown page. Its inspector value is the starting page and is clamped
    /// by SetPageIndex in Start.
    /// </summary>
    public int PageIndex = 0;
    public int PageCount = 1;
    public UnityEvent OnPageChengeComplete;
    public bool PageLoop;
    public ScrollPageEvent OnPageChange = new ScrollPageEvent();

    private List<PageViewCell> _allPages = new List<PageViewCell>();
    private List<PagePointTip> _PointTips = new List<PagePointTip>();
    private PageViewCell _leftPage;
    private PageViewCell _rightPage;
    private PageViewCell _currentPage;
    private RectTransform _rect;
    /// <summary>
    /// Local position of the current cell. The neighbors are placed one view width to either side
    /// of it.
    /// </summary>
    private Vector3 _originPos;
    private RectTransform _pagePointParent;
    private PagePointTip _currentTip;
    private Vector3 _lastDragPos;
    private Vector3 _startDragPos;

    /// <summary>
    /// Set on pointer down and cleared only by UpdateCurrentPage. A drag that commits a page midway
    /// therefore ignores further drag and end events until the next press.
    /// </summary>
    private bool _isDraging;
    private bool _isAnimaing;

    [Serializable]
    public class ScrollPageEvent : UnityEvent<PageViewCell, int> { }

    public PageViewCell CurrentPage { get { return _currentPage; } }

    /// <summary>
    /// The prefab is hidden and only used as a template. One current clone is made beside it and
    /// two neighbors under Content, so three cells exist whatever PageCount is.
    /// </summary>
    void Awake()
    {
        _rect = GetComponent<RectTransform>();
        PagePrefab.SetActiveEx(false);
        Content.transform.localScale = Vector3.one;

        _currentPage = GameObject.Instantiate(PagePrefab, PagePrefab.transform.parent).GetComponent<PageViewCell>();

        _originPos = _currentPage.transform.localPosition;
        _leftPage = NewPage();
        _rightPage = NewPage();

        ViewController.BindTouchHandler(gameObject, EventTriggerType.PointerDown, OnScrollBegan);
        ViewController.BindTouchHandler(gameObject, EventTriggerType.Drag, OnScrollDraging);
        ViewController.BindTouchHandler(gameObject, EventTriggerType.EndDrag, OnScrollEnded);
    }

    /// <summary>
    /// With no pages the only cell is hidden and no tips or index are set. The scroll handlers also
    /// return early while PageCount is 0.
    /// </summary>
    private void Start()
    {
        if (PageCount == 0)
        {
            _currentPage.gameObject.SetActiveEx(false);
            return;
        }
        CreatePointTip();
        if (_currentTip != null)
        {
            _currentTip.SetSelected(false);
        }
        SetPageIndex(PageIndex);
    }

    public void Reload()
    {
        CreatePointTip();
        SetPageIndex(PageIndex);
    }

    /// <summary>
    /// Centers PageCount tips along x and places them at the bottom edge of this view. Example:
    /// size 20, count 5, offset 0 gives startX -50, and SetPosition then places tips at -40, -20,
    /// 0, 20, 40.
    /// </summary>
    void CreatePointTip()
    {
        if (PagePoint != null)
        {
            RectTransform rect = this.GetComponent<RectTransform>();
            float startX = -PagePointSize.x * PageCount * 0.5f + PagePointOffSet.x;
            float startY = -rect.sizeDelta.y * 0.5f + PagePointOffSet.y;
            // The tip container is created once and reused by Reload. It sits beside this view
            // under the same parent and is shifted down by startY, which is negative for a zero
            // offset.
            if (!_pagePointParent)
            {
                GameObject point_parent = new GameObject("PagePoints");
                _pagePointParent = point_parent.AddComponent<RectTransform>();
                _pagePointParent.SetParent(rect.parent, false);
                _pagePointParent.anchoredPosition = rect.anchoredPosition + Vector2.up * startY;
                _pagePointParent.sizeDelta = new Vector2(rect.rect.width, 20);
            }
            PageViewController.Create(PagePoint, _pagePointParent, PageCount, ref _PointTips);
            SetPosition(PageCount, PagePointSize, new Vector2(startX, 0), _PointTips);
        }
    }

    /// <summary>
    /// Grows the list by instantiating copies until it has count items and shows all of them, or
    /// shows the first count and hides the rest. Nothing is destroyed. Example: with 5 existing
    /// items and count 3, items 3 and 4 are hidden. With 3 existing and count 5, two are created
    /// and all five are shown.
    /// </summary>
    public static void Create<T>(T refPrefab, Transform par, int count, ref List<T> list) where T : MonoBehaviour
    {
        GameObject tempGo = refPrefab.gameObject;
        if (list == null)
        {
            list = new List<T>();
        }
        int old = list.Count;
        if (old < count)
        {
            for (int i = old; i < count; i++)
            {
                var prefab = GameObject.Instantiate(tempGo, par);
                list.Add(prefab.GetComponent<T>());
            }
            for (int i = 0, m = list.Count; i < m; i++)
            {
                list[i].gameObject.SetActiveEx(true);
            }
        }
        else
        {
            for (int i = 0; i < old; i++)
            {
                list[i].gameObject.SetActiveEx(i < count);
            }
        }
    }

    /// <summary>
    /// Puts each item at the center of its own cellSize.x slot starting at startPos.x. The list
    /// must hold at least count items.
    /// </summary>
    public void SetPosition<T>(int count, Vector2 cellSize, Vector2 startPos, List<T> list) where T : MonoBehaviour
    {
        float posX = startPos.x + (cellSize.x * 0.5f);
        for (int i = 0; i < count; ++i)
        {
            Vector2 dest = new Vector2(posX + cellSize.x * i, startPos.y);
            (list[i].GetComponent<RectTransform>()).anchoredPosition = dest;
        }
    }

    public void OnScrollBegan(PointerEventData ev)
    {
        if (PageCount == 0)
        {
            return;
        }
        // The guard keeps the first press's start point if pointer down repeats before
        // UpdateCurrentPage clears the flag.
        if (_isDraging == false)
        {
            _isDraging = true;
            _startDragPos = _lastDragPos = ev.position;
        }
    }

    public void OnScrollDraging(PointerEventData ev)
    {
        if (PageCount == 0)
        {
            return;
        }
        if (_isDraging)
        {
            float deltaX = ev.position.x - _lastDragPos.x;

            _currentPage.gameObject.SetActiveEx(true);
            _leftPage.gameObject.SetActiveEx(true);
            _rightPage.gameObject.SetActiveEx(true);

            // Direction comes from the total offset since the press, not the last step. Dragging
            // past the first or last page hides the missing neighbor and halves the movement as
            // resistance, even when PageLoop is on.
            float offsetX = ev.position.x - _startDragPos.x;
            if (offsetX > 0)
            {
                if (PageIndex == 0)
                {
                    _leftPage.gameObject.SetActiveEx(false);
                    deltaX *= 0.5f;
                }
            }
            else if (offsetX < 0)
            {
                if (PageIndex == (PageCount - 1))
                {
                    _rightPage.gameObject.SetActiveEx(false);
                    deltaX *= 0.5f;
                }
            }
            Content.transform.localPosition = new Vector3(Content.transform.localPosition.x + deltaX, 0);
            _lastDragPos = ev.position;

            // Dragging more than a full view width commits the page change immediately. Content is
            // clamped to one width, and SetPageIndex runs UpdateCurrentPage, which rotates the
            // cells and resets Content. Example: width 800 and x 810 moves to PageIndex - 1, and
            // the left cell becomes current.
            if (Content.transform.localPosition.x > _rect.sizeDelta.x)
            {
                PageIndex--;
                Content.transform.localPosition = new Vector3(_rect.sizeDelta.x, 0, 0);
                SetPageIndex(PageIndex);
            }
            else if (Content.transform.localPosition.x < -_rect.sizeDelta.x)
            {
                PageIndex++;
                Content.transform.localPosition = new Vector3(-_rect.sizeDelta.x, 0, 0);
                SetPageIndex(PageIndex);
            }
        }
    }

    public void OnScrollEnded(PointerEventData ev)
    {
        if (PageCount == 0)
        {
            return;
        }
        if (_isDraging)
        {
            float deltaX = ev.position.x - _lastDragPos.x;
            Content.transform.localPosition = new Vector3(Content.transform.localPosition.x + deltaX, 0);
            // A total horizontal move of more than 50 position units changes page. Anything
            // shorter animates back to the same page.
            if (ev.position.x - _startDragPos.x > 50)
            {
                if (PageIndex == 0)
                {
                    if (PageLoop)
                    {
                        PageIndex = PageCount - 1;
                        // The left cell is shown again because dragging at index 0 hid it. Its
                        // content is only refilled when UpdateCurrentPage fires OnPageChange for
                        // the new index after the move.
                        _leftPage.gameObject.SetActiveEx(true);
                        MoveCellToRight();
                    }
                    else
                    {
                        MoveCellBack();
                    }
                }
                else
                {
                    PageIndex--;
                    MoveCellToRight();
                }
            }
            else if (_startDragPos.x - ev.position.x > 50)
            {
                if (PageIndex == PageCount - 1)
                {
                    if (PageLoop)
                    {
                        PageIndex = 0;
                        _rightPage.gameObject.SetActiveEx(true);
                        MoveCellToLeft();
                    }
                    else
                    {
                        MoveCellBack();
                    }
                }
                else
                {
                    PageIndex++;
                    MoveCellToLeft();
                }
            }
            else
            {
                MoveCellBack();
            }
        }
    }

    /// <summary>
    /// isleft true slides the content left, which shows the next page. Calls during an animation
    /// are ignored. Without PageLoop, going past either end clamps the index and returns with no
    /// move and no events.
    /// </summary>
    public void MovePage(bool isleft)
    {
        if (_isAnimaing)
        {
            return;
        }
        if (isleft)
        {
            PageIndex++;
            if (PageIndex >= PageCount)
            {
                if (PageLoop)
                {
                    PageIndex = 0;

                }
                else
                {
                    PageIndex = PageCount - 1;
                    return;
                }
            }
            _rightPage.gameObject.SetActiveEx(true);
            MoveCellToLeft();
        }
        else
        {
            PageIndex--;
            if (PageIndex < 0)
            {
                if (PageLoop)
                {
                    PageIndex = PageCount - 1;
                }
                else
                {
                    PageIndex = 0;
                    return;
                };
            }
            _leftPage.gameObject.SetActiveEx(true);
            MoveCellToRight();
        }
    }

    /// <summary>
    /// Clamps to the last page first and then to 0, so PageCount 0 ends at index 0. Content is
    /// normally at zero here, so UpdateCurrentPage refills the cells without rotating them.
    /// </summary>
    public void SetPageIndex(int index)
    {
        if (index >= PageCount)
        {
            index = PageCount - 1;
        }
        if (index < 0)
        {
            index = 0;
        }
        PageIndex = index;
        UpdateCurrentPage();
    }

    void ChangePage(PageViewCell cell, int index)
    {
        Utils.Log(cell.name + index);
    }

    /// <summary>
    /// Moves Content one width to the left with UpdateCurrentPage as the end callback. That
    /// callback reads the negative x to make the right cell current and clears _isAnimaing.
    /// MoveCellToRight mirrors this with a positive target.
    /// </summary>
    void MoveCellToLeft()
    {
        _isAnimaing = true;
        float middleTime = 0.3f;
        ActMoveTo act = new ActMoveTo();
        act.time = middleTime;
        act.end = new Vector3(-_rect.sizeDelta.x, 0, 0);
        act.onEnd = new ActCallBack(UpdateCurrentPage);
        act.run(Content);
    }

    void MoveCellToRight()
    {
        _isAnimaing = true;
        float middleTime = 0.3f;
        ActMoveTo act = new ActMoveTo();
        act.time = middleTime;
        act.end = new Vector3(_rect.sizeDelta.x, 0, 0);
        act.onEnd = new ActCallBack(UpdateCurrentPage);
        act.run(Content);
    }

    /// <summary>
    /// A zero target lies inside UpdateCurrentPage's ±10 dead zone, so the cells keep their roles
    /// and are only refilled and reset.
    /// </summary>
    void MoveCellBack()
    {
        _isAnimaing = true;
        float middleTime = 0.3f;
        ActMoveTo act = new ActMoveTo();
        act.time = middleTime;
        act.end = Vector3.zero;
        act.onEnd = new ActCallBack(UpdateCurrentPage);
        act.run(Content);
    }

    void UpdateCurrentPage()
    {
        // A Content x beyond ±10 means a neighbor slid into view. The three references rotate so
        // no cell is recreated. Example: width 800 and x -800 makes the right cell current, the
        // old current becomes left, and the old left is reused as right.
        if (Content.transform.localPosition.x < -10)
        {
            PageViewCell temp = _currentPage;
            _currentPage = _rightPage;
            _rightPage = _leftPage;
            _leftPage = temp;
        }
        else if (Content.transform.localPosition.x > 10)
        {
            PageViewCell temp = _currentPage;
            _currentPage = _leftPage;
            _leftPage = _rightPage;
            _rightPage = temp;
        }

        // Only the upper bound is clamped here; the checks below skip events if PageIndex is still
        // negative.
        if (PageIndex > PageCount - 1)
        {
            PageIndex = PageCount - 1;
        }

        if (PageIndex >= 0 && PageIndex <= PageCount - 1)
        {
            // Neighbors are filled before the current cell. At the first or last page the missing
            // neighbor gets no event and keeps its old content, but it is hidden below.
            if (PageIndex > 0)
            {
                OnPageChange.Invoke(_leftPage, PageIndex - 1);
            }
            if (PageIndex < PageCount - 1)
            {
                OnPageChange.Invoke(_rightPage, PageIndex + 1);
            }
            OnPageChange.Invoke(_currentPage, PageIndex);
        }
        // Snapping Content to zero and each neighbor exactly one width from _originPos keeps the
        // next drag showing the neighbors right next to the current page.
        _isDraging = false;
        Content.transform.localPosition = Vector3.zero;
        _currentPage.transform.localPosition = _originPos;
        _leftPage.transform.localPosition = _originPos - new Vector3(_rect.sizeDelta.x, 0);
        _rightPage.transform.localPosition = _originPos + new Vector3(_rect.sizeDelta.x, 0);
        _currentPage.gameObject.SetActiveEx(true);
        _leftPage.gameObject.SetActiveEx(false);
        _rightPage.gameObject.SetActiveEx(false);

        _currentPage.gameObject.name = "Current";
        _leftPage.gameObject.name = "Left";
        _rightPage.gameObject.name = "Right";
        _isAnimaing = false;
        // At the ends the neighbor indices can be -1 or PageCount, which are outside the page
        // range.
        _currentPage.PageIndex = PageIndex;
        _leftPage.PageIndex = PageIndex - 1;
        _rightPage.PageIndex = PageIndex + 1;
        if (PagePoint != null)
        {
            // Checks against _PointTips.Count, which can exceed PageCount because Create hides
            // extra tips instead of removing them.
            if (PageIndex >= 0 && PageIndex < _PointTips.Count)
            {
                if (_currentTip != null)
                {
                    _currentTip.SetSelected(false);
                }
                _currentTip = _PointTips[PageIndex];
                _currentTip.SetSelected(true);
            }
        }

        OnPageChengeComplete.Invoke();

    }

    /// <summary>
    /// The clone copies the inactive prefab, so it is activated here. UpdateCurrentPage later hides
    /// it until a drag shows it.
    /// </summary>
    private PageViewCell NewPage()
    {
        GameObject page = GameObject.Instantiate(PagePrefab, Content.transform);
        page.SetActiveEx(true);
        PageViewCell cell = page.GetComponent<PageViewCell>();
        cell.gameObject.SetActiveEx(true);
        return cell;
    }
}

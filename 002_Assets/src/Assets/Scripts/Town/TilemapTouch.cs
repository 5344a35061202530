/*
 * Turns pointer input on the town tilemap into building selection, building dragging, tile
 * painting, camera panning with a decaying glide, and pinch or wheel zoom. OnPointerDown picks the
 * touched BuildingTouch, and the later drag and up events are forwarded to it. OnBeginDrag then
 * chooses, in order, between moving the selected building, pinch scaling, painting and panning,
 * and records the baseline that OnDrag works from. MoveState links the handlers to Update, which
 * plays the glide after a pan ends. Every camera move is clamped by RestrictCamera to keep the
 * view inside the tilemap rect, and the helpers at the end convert between screen points, layer
 * cells and local positions.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TilemapTouch : MonoBehaviour,
    IBeginDragHandler, IScrollHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public Camera Camera;

    //放大缩小 参考键值
    private float touchDistance;
    /// <summary>
    /// Camera size at the moment a pinch starts; together with touchDistance it is the baseline
    /// OnDrag scales from.
    /// </summary>
    private float startCameraSize;
    //限制近景的大小
    public float FarestSize = 0.3f;
    //限制远景的大小
    public float NearestSize = 1f;

    /// <summary>
    /// Change in camera size per screen pixel of finger spread; because it is negative, spreading
    /// the fingers lowers orthographicSize and zooms in.
    /// </summary>
    public float DistanceToSize = -0.5f;
    /// <summary>
    /// Camera local position when the pan began; GetOffsetPos subtracts the pointer travel from it.
    /// </summary>
    private Vector3 cameraStart;
    //点击开始的位置
    private Vector3 touchStart;
    /// <summary>
    /// Per-frame glide velocity, set in OnEndDrag and decayed in Update.
    /// </summary>
    private Vector3 moveAuto;
    //滑动距离
    private Vector3 lastPos;
    /// <summary>
    /// Shared by the drag handlers and Update: only Moving lets OnDrag pan, and only MoveEndAuto
    /// lets Update glide.
    /// </summary>
    private MoveState moveState;
    //选中的建筑
    private BuildingTouch _selectBuildingTouch;
    //正在拖曳摄像机
    public bool IsDrag = false;

    //拖拽建筑
    private BuildingUnit _dragBuilding;

    private enum MoveState
    {
        NoMove,//没有拖动
        Moving,//正在拖动
        MoveEndAuto,//拖动结束自动
        Scaling,//缩放
    }

    /// <summary>
    /// The minimum size is forced to 375, whatever the inspector holds, and the maximum is kept at
    /// the 3372:1334 ratio to it, about 947.9, so zoom spans roughly 2.5 times.
    /// </summary>
    void Awake() {
        //设置默认近景像素
        Camera.orthographicSize = NearestSize = 375;

        //固定比例
        FarestSize = NearestSize * 3372f / 1334f;
        //重置sortingorder上限
        NavigateController.UpdateViewport(Camera);
    }


    #region 点击控件
    /// <summary>
    /// 鼠标按下
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        // The currently selected building is tested first, so it wins over any other building that
        // overlaps the touch.
        if (TilemapInterface.I.SelectBuilding != null)
        {
            var touch = TilemapInterface.I.SelectBuilding.GetComponentInChildren<BuildingTouch>();
            if (touch.IsTouchIn())
            {
                _selectBuildingTouch = touch;
                // Forwarded with null event data; the captured touch also receives the later drag
                // and up events.
                _selectBuildingTouch.OnPointerDown(null);
                return;
            }
        }
        //UI按位置排序
        var stes = GetComponentsInChildren<BuildingTouch>(false);
        List<BuildingTouch> listTouch = new List<BuildingTouch>(stes);
        listTouch.Sort((BuildingTouch a, BuildingTouch b) =>
        {
            return a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex());
        });

        foreach (var ste in listTouch)
        {
            if (ste.IsTouchIn())
            {
                _selectBuildingTouch = ste;
                _selectBuildingTouch.OnPointerDown(null);
                return;
            }
        }
        // No building was hit: clear the drag flag and, in paint mode, paint the cell under the
        // pointer at once so a tap paints one tile.
        IsDrag = false;
        if (TilemapInterface.I.Painter != null)
        {
            DrawPainter(eventData.position);
            return;
        }
    }


    /// <summary>
    /// 鼠标按下开始拖曳摄像机
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {


        // Forwarded but not returned from, so the camera logic below still runs for this drag.
        if (_selectBuildingTouch != null)
        {
            _selectBuildingTouch.OnBeginDrag(null);
        }

        // Marks the gesture as a drag so OnPointerUp does not treat it as a tap that cancels the
        // selection.
        IsDrag = true;

        _dragBuilding = null;
        //指定建筑移动
        if (TilemapInterface.I.BuildingMoving && TilemapInterface.I.SelectBuilding.IsTouchDown)
        {
            // The selected building follows the pointer for this drag only when move mode is on
            // and the press began on that building.
            _dragBuilding = TilemapInterface.I.SelectBuilding;
            return;
        }

        //两指开始缩放
        if (Input.touchCount > 1)
        {

            touchDistance = (Input.touches[0].position - Input.touches[1].position).magnitude;
            startCameraSize = Camera.orthographicSize + 0;//防止引用相等

            moveState = MoveState.Scaling;
            return;
        }
        else if (TilemapInterface.I.Painter != null)
        {
            // Painted tile types consume the drag; any other painter type falls through to
            // panning.
            if (DrawPainter(eventData.position))
                return;
        }

        cameraStart = Camera.transform.localPosition;
        // Pointer start and camera start are both kept in this transform's local space so
        // GetOffsetPos can subtract them directly.
        touchStart = this.transform.InverseTransformPoint(Input.mousePosition);
        moveState = MoveState.Moving;
    }

    /// <summary>
    /// 拖动摄像机
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        if (_selectBuildingTouch != null)
        {
            _selectBuildingTouch.OnDrag(null);
        }

        //拖曳建筑移动操作
        if (_dragBuilding != null)
        {
            // While a building is being dragged, each drag step only repositions it and never pans
            // or zooms.
            TilemapInterface.I.OnMoveBuilding(eventData.position);
            return;
        }

        //两指开始缩放
        if (Input.touchCount > 1 && moveState == MoveState.Scaling)
        {
            float dis = (Input.touches[0].position - Input.touches[1].position).magnitude;
            // Example: fingers spread 200 px wider than at the start, with -0.5, take a starting
            // size of 600 to 500; the result is then clamped between NearestSize and FarestSize.
            float newsize = (dis - touchDistance) * DistanceToSize + startCameraSize;
            if (newsize > FarestSize)
            {
                Camera.orthographicSize = FarestSize;
            }
            else if (newsize < NearestSize)
            {
                Camera.orthographicSize = NearestSize;
            }
            else
            {
                Camera.orthographicSize = newsize;
            }
            // Zooming out enlarges the visible area, so the current position has to be clamped
            // again.
            RestrictCamera(Camera.transform.localPosition);
            return;
        }

        //绘制建造模式下经过的图块
        if (TilemapInterface.I.Painter != null)
        {
            if (DrawPainter(eventData.position))
                return;
        }

        if (moveState == MoveState.Moving)
        {
            // The position before this step is kept so that OnEndDrag can read the last step's
            // displacement as the glide velocity.
            lastPos = Camera.transform.localPosition;
            UpdateCameraPosition();
        }

    }

    private void UpdateCameraPosition()
    {
        RestrictCamera(GetOffsetPos());
    }

    /// <summary>
    /// Maps the screen point to a cell on the painter's sort_id layer and dispatches by build type;
    /// it returns true only for Rubber, Floor, Road and Wall, which tells callers the input was
    /// consumed.
    /// </summary>
    private bool DrawPainter(Vector3 mousePosition)
    {
        Vector3Int touchPos = GetCellPosWithScreenPos(mousePosition, TilemapInterface.I.Painter.sort_id);
        switch (TilemapInterface.I.Painter.BuildType)
        {
            case BuildingType.Rubber:
                {
                    //绘制道路
                    if (TilemapInterface.I.Painter.build_id == 100004)
                    {
                        // Rubber with build_id 100004 goes to OnDrawFloor, and any other Rubber
                        // goes to OnDrawRoad.
                        TilemapInterface.I.OnDrawFloor(touchPos);
                    }
                    else
                        TilemapInterface.I.OnDrawRoad(touchPos);
                    return true;
                }
            case BuildingType.Floor:
                {
                    TilemapInterface.I.OnDrawFloor(touchPos);
                    return true;
                }
            case BuildingType.Road:
                {
                    TilemapInterface.I.OnDrawRoad(touchPos);
                    return true;
                }
            case BuildingType.Wall:
                {
                    TilemapInterface.I.OnDrawWall(touchPos);
                    return true;
                }
            default:
                {
                    return false;
                }
        }
    }

    private Vector3 MousePoint()
    {
        Vector2 ret;
        // Gives the mouse as a point local to this rect as seen through Camera; z comes out 0
        // because the Vector2 is widened.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.GetComponent<RectTransform>(), Input.mousePosition, Camera, out ret);
        return ret;
    }
    /// <summary>
    /// 用鼠标实际移动的本地距离
    /// </summary>
    /// <returns></returns>
    Vector3 GetOffsetPos()
    {
        // Pointer travel since the drag began is divided by SceneScale and subtracted from the
        // camera start, so the map follows the finger: 100 units right at scale 2 moves the camera
        // 50 to the left.
        var realpos = this.transform.InverseTransformPoint(Input.mousePosition);
        var offset = realpos - touchStart;
        offset.z = 0;
        
        //根据画面缩放调整移动距离
        offset = offset / NavigateController.SceneScale;
        return cameraStart - offset;
    }

    /// <summary>
    /// 限制Camera不出层的边缘
    /// </summary>
    void RestrictCamera(Vector3 pos)
    {
        // newHalf is the full visible extent (DesignWidth by DesignHeight, scaled by size over
        // NearestSize), and sizeDelta is the full map, so the centre may move half their
        // difference each way: a map 3000 wide seen 1500 wide allows x from -750 to 750.
        Vector2 newHalf = new Vector2(Camera.orthographicSize / NearestSize * Utils.DesignWidth,
            Camera.orthographicSize / NearestSize * Utils.DesignHeight);
        Vector2 tilemapHalf = this.GetComponent<RectTransform>().sizeDelta;
        if (pos.y > (tilemapHalf.y - newHalf.y) / 2) pos.y = (tilemapHalf.y - newHalf.y) / 2;
        if (pos.y < -(tilemapHalf.y - newHalf.y) / 2) pos.y = -(tilemapHalf.y - newHalf.y) / 2;
        if (pos.x > (tilemapHalf.x - newHalf.x) / 2) pos.x = (tilemapHalf.x - newHalf.x) / 2;
        if (pos.x < -(tilemapHalf.x - newHalf.x) / 2) pos.x = -(tilemapHalf.x - newHalf.x) / 2;
        // Depth is pinned to -999 on every move, whatever the caller passed.
        pos.z = -999f;
        Camera.transform.localPosition = pos;
    }


    /// <summary>
    /// 拖曳结束
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        // Ending a building drag only releases the building; no glide follows.
        if (_dragBuilding != null)
        {
            _dragBuilding = null;
            return;
        }
        if (moveState == MoveState.Moving)
        {
            // The glide starts from the last pan step's displacement, while a pinch or a painted
            // drag ends with no glide.
            moveState = MoveState.MoveEndAuto;
            moveAuto = Camera.transform.localPosition - lastPos;
        }
        else
        {
            moveState = MoveState.NoMove;
        }

    }

    /// <summary>
    /// 鼠标弹起
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp(PointerEventData eventData)
    {

        // A building gesture ends here, skipping both the IsDrag reset and the deselect check
        // below.
        if (_selectBuildingTouch != null)
        {
            _selectBuildingTouch.OnPointerUp(null);
            _selectBuildingTouch = null;
            return;
        }

        // A plain tap on empty map, outside move and paint modes, deselects the building.
        if (IsDrag == false && TilemapInterface.I.BuildingMoving == false)
        {
            if (TilemapInterface.I.Painter == null)
            {
                TilemapInterface.I.OnCancelSelectBuilding();
            }
        }
        IsDrag = false;
    }
    #endregion


    #region 地图坐标转换
    /// <summary>
    /// 移动到指定格子位置-地图坐标系
    /// </summary>
    /// <param name="cellPos"></param>
    /// <param name="offset"></param>
    public void MoveMapTo(Vector3Int cellPos, bool offset)
    {
        // Centres on the cell's local position on layer 6 and then clamps, so targets near the
        // edge stop short of the centre.
        var targetPos = GetLocalPosWithCellPos(cellPos);
        //屏幕稍高于中点，用于飞机
        if (offset)
            targetPos.y += 300;

        Utils.Log("TownMoveTo:" + targetPos + cellPos);
        RestrictCamera(targetPos);
    }

    /// <summary>
    /// Takes the point CellToWorld gives for the cell on the sort_id layer (6 by default) and
    /// re-expresses it in this transform's local space.
    /// </summary>
    public Vector3 GetLocalPosWithCellPos(Vector3Int cellpos, int sort_id = 6)
    {
        //相对于组件的位置
        var components = GetComponent<TilemapLayers>();
        var layer = components.Layers[sort_id];
        var centerPos = layer.CellToWorld(cellpos);

        //move to here local position base on TileMap
        var targetPos = this.transform.InverseTransformPoint(centerPos);
        return targetPos;
    }

    /// <summary>
    /// The screen point is turned into a point local to this rect, shifted by offsetx and offsety,
    /// and then passed to the layer's WorldToCell; despite its name, worldPos holds a screen
    /// position.
    /// </summary>
    public Vector3Int GetCellPosWithScreenPos(Vector3 worldPos, int sort_id = 6, float offsetx = 0f, float offsety = 0f)
    {
        //相对于组件的位置
        var components = GetComponent<TilemapLayers>();
        var layer = components.Layers[sort_id];

        Vector2 localTouch;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.GetComponent<RectTransform>(), worldPos, Camera, out localTouch);
        localTouch.x += offsetx;
        localTouch.y += offsety;
        var cellpos = layer.WorldToCell(localTouch);
        return cellpos;
    }

    /// <summary>
    /// Snaps a screen point to its cell and back, so the result is that cell's local position
    /// rather than the raw touch.
    /// </summary>
    public Vector3 GetLocalPosWithScreenPos(Vector3 worldPos, int sort_id = 6)
    {
        return GetLocalPosWithCellPos(GetCellPosWithScreenPos(worldPos, sort_id, 0f, 0), sort_id);
    }
    #endregion

    void Update()
    {


        //一定的速度
        if (moveState == MoveState.MoveEndAuto)
        {
            //固定用户长按后平滑停止移动，用一定速率计算拖动距离
            //移动边栏
            moveAuto.z = 0;
            // Runs once per frame and is not scaled by deltaTime: each step moves by moveAuto and
            // then shrinks it to 86.5%, so a 20-unit step falls below 1 after about 21 frames and
            // stops.
            Camera.transform.localPosition += moveAuto;

            moveAuto *= 0.865f;
            if (moveAuto.x > -1f && moveAuto.x < 1f && moveAuto.y > -1f && moveAuto.y < 1f)
            {
                moveState = MoveState.NoMove;
            }
            // Clamped on every step so the glide halts at the map edge.
            RestrictCamera(Camera.transform.localPosition);
        }
    }


    #region ipointerscrollhandler 鼠标滚动
    void IScrollHandler.OnScroll(PointerEventData eventData)
    {
        float newsize = 0;
        // Whichever scroll axis moved more is used, so horizontal scrolling also zooms.
        if (Mathf.Abs(eventData.scrollDelta.x) > Mathf.Abs(eventData.scrollDelta.y))
            newsize = eventData.scrollDelta.x;
        else
            newsize = eventData.scrollDelta.y;
        // Each scroll unit changes the size by 30; a positive delta zooms out, clamped to the same
        // range as a pinch.
        float realscale = Camera.orthographicSize + (newsize) * 30;
        if (realscale > FarestSize)
        {
            Camera.orthographicSize = FarestSize;
        }
        else if (realscale < NearestSize)
        {
            Camera.orthographicSize = NearestSize;
        }
        else
        {
            Camera.orthographicSize = realscale;
        }
        RestrictCamera(Camera.transform.localPosition);
    }
    #endregion

}

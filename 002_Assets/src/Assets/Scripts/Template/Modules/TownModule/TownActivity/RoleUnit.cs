/*
 * Runs one town character on a tile grid. Create spawns it from a prefab, loads its Spine skin
 * asynchronously and snaps it to a cell. Each frame, Update either follows a long-press drag,
 * dropping the character on a free cell when the button is released, or runs a timed idle loop
 * that randomly picks standing, walking one cell or playing a tap animation. The Spine field stays
 * null until the load callback runs, so the idle loop waits for it. Frames that don't return early
 * end by realigning the touch rectangle to the camera.
 */
using System.Collections;
using System.Collections.Generic;
using AVG;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class RoleUnit : MonoBehaviour
{
    /// <summary>
    /// Parent node of the loaded skeleton; its x scale is mirrored to face the walking direction.
    /// </summary>
    public Transform SpineNode;
    /// <summary>
    /// Assigned only inside the Spine load callback in Create, so it is null until the skeleton
    /// exists.
    /// </summary>
    public SkeletonAnimation Spine;
    public UIImage LoveIcon;
    public int ConfigId;

    /// <summary>
    /// Set by OnLongTouch and cleared on button release; while true, Update runs drag mode instead
    /// of the idle loop.
    /// </summary>
    private bool _longtouch;

    public Text Talk;

    /// <summary>
    /// Current idle behaviour; a previous Move or Tap changes the odds of the next pick in Update.
    /// </summary>
    public enum IdleAction
    {
        Idle = 0,
        Move = 1,
        Tap = 2
    }

    public RectTransform TouchRect;
    /// <summary>
    /// Captured in Awake from the authored position of TouchRect and used as the base for the
    /// camera offset.
    /// </summary>
    public Vector3 TouchRectOffset;

    /// <summary>
    /// Current grid cell; during a walk it changes only when the move action finishes.
    /// </summary>
    private Vector3Int Pos = Vector3Int.zero;
    private IdleAction _idletype;
    /// <summary>
    /// Idle countdown in seconds; it starts at 0, so the first idle frame with a loaded skeleton
    /// chooses an action at once.
    /// </summary>
    private float _idletime;
    /// <summary>
    /// Last walk direction: 0 is +x, 1 is +y, 2 is -y, 3 is -x; it persists between walks so it can
    /// be reused.
    /// </summary>
    private int _idleD;

    /// <summary>
    /// Spawns under the building parent; the skeleton arrives through the callback and may not be
    /// ready when this returns.
    /// </summary>
    public static RoleUnit Create(int config_id, int x, int y)
    {
        var go = Loader.GetViewPrefab("Prefabs/Town/RoleUnit", TilemapInterface.I.TilemapLayers.BuildingParent);
        var unit = go.GetComponent<RoleUnit>();
        var roleConfig = ConfigModel<RoleConfig>.Get(config_id);
        var res = roleConfig.GetDefaultSkinResource();
        SpineManager.SetSpineAnim(unit.SpineNode, res.spine, "idle", res.spine_skin, true, (GameObject ret) => {
            unit.Spine = ret.GetComponent<SkeletonAnimation>();
            unit.Spine.transform.localScale = new Vector3(100, 100, 1);
            var mr = unit.Spine.GetComponent<MeshRenderer>();
            mr.sortingLayerName = "VELDEBEXMap";
            mr.sortingOrder = 0;
            unit.Spine.gameObject.layer = LayerMask.NameToLayer("VELDEBEXMap");
        });
        // Places the unit at the cell's local position for the map-entities canvas order before
        // the skeleton loads.
        unit.transform.localPosition = TilemapInterface.I.TilemapTouch.GetLocalPosWithCellPos(new Vector3Int(x, y, 0), (int)UICanvasOrder.VELDEBEXMapEntities);

        unit.ConfigId = config_id;
        unit.Pos.x = x;
        unit.Pos.y = y;
        unit.UpdateLove();

        // Flags the tilemap to re-sort so the new unit is ordered among buildings.
        TilemapInterface.I.NeedSortBuilding = true;
        return unit;
    }

    private void Awake()
    {
        // Done in Awake so the offset is read before MoveTouchRectToCamera first moves the
        // rectangle.
        TouchRectOffset = TouchRect.localPosition;
    }

    void Start()
    {
    }

    public void OnClick()
    {
        // Clicks do nothing in a friend's town or while a Painter is active.
        if (TownModel.User.IsFriendTown)
        {
            return;
        }

        if (TilemapInterface.I.Painter != null)
        {
            return;
        }

        if (BubbleAVGView.View == null)
        {
            // The hit request is sent only when no bubble view is open, but the tap cancel below
            // still runs either way.
            TownRequest.HitRole(this);
        }

        if (_idletype == IdleAction.Tap)
        {
            Spine.AnimationState.SetAnimation(0, "idle", true);
            // NextDouble is in [0,1), so the idle wait falls in [5,7) seconds.
            _idletime = (float)Utils.Rand.NextDouble() * 2 + 5;
            _idletype = IdleAction.Idle;
        }
    }

    /// <summary>
    /// Shows the text on the bubble parent and starts a coroutine that hides it after 3 seconds.
    /// </summary>
    public void SetTalk(string str)
    {
        Talk.text = str;
        Talk.transform.parent.gameObject.SetActiveEx(true);
        StartCoroutine(OnTalkShowEnd());
    }

    IEnumerator OnTalkShowEnd()
    {
        yield return new WaitForSeconds(3);
        Talk.transform.parent.gameObject.SetActiveEx(false);
    }

    public void UpdateLove()
    {
    }

    /// <summary>
    /// Enters drag mode and loops the "pick" animation until Update sees the button released.
    /// </summary>
    public void OnLongTouch()
    {
        if (TilemapInterface.I.Painter != null)
        {
            return;
        }

        _longtouch = true;
        Spine.AnimationState.SetAnimation(0, "pick", true);
    }

    public void MoveToFree()
    {
        // Asks the tile manager for a free tile relative to Pos; with none available the unit is
        // hidden rather than left on a bad cell.
        var free = TilemapInterface.I.TileManager.GetFree(Pos);
        if (free == null)
        {
            gameObject.SetActiveEx(false);
            return;
        }
        gameObject.SetActiveEx(true);

        Pos = free.Pos;
        ResetPos();
    }

    /// <summary>
    /// Snaps to Pos and returns to idle; the Spine check covers a skeleton that has not loaded yet.
    /// </summary>
    private void ResetPos()
    {
        transform.localPosition = TilemapInterface.I.TilemapTouch.GetLocalPosWithCellPos(Pos, (int)UICanvasOrder.VELDEBEXMapEntities);

        if (Spine)
        {
            Spine.AnimationState.SetAnimation(0, "idle", true);
        }
    }

    public void MoveTouchRectToCamera(Transform camera)
    {
        // Subtracting the camera position keeps the rectangle aligned with the unit as the camera
        // pans.
        float x = TouchRectOffset.x - camera.localPosition.x;
        float y = TouchRectOffset.y - camera.localPosition.y ;
        // 渲染层级在不断刷新，数值越大越在上层，因此碰撞框离相机最近
        TouchRect.localPosition = new Vector3(x, y, -transform.localPosition.z);
    }

    private void Update()
    {
        if (_longtouch)
        {
            if (Input.GetMouseButtonUp(0))
            {
                TilemapInterface.I.NeedSortBuilding = true;
                // On release the pointer cell becomes Pos and MoveToFree moves to a free tile from
                // there, so a drop on a blocked cell still lands somewhere.
                Pos = TilemapInterface.I.TilemapTouch.GetCellPosWithScreenPos(Input.mousePosition, (int)UICanvasOrder.VELDEBEXMapEntities);
                MoveToFree();
                _longtouch = false;
            }
            else if (Input.GetMouseButton(0))
            {
                // While held, the unit follows the pointer cell by cell with its depth unchanged;
                // Pos is not updated until release.
                TilemapInterface.I.NeedSortBuilding = true;
                var pos = TilemapInterface.I.TilemapTouch.GetCellPosWithScreenPos(Input.mousePosition, (int)UICanvasOrder.VELDEBEXMapEntities);
                var posLocal = TilemapInterface.I.TilemapTouch.GetLocalPosWithCellPos(pos, (int)UICanvasOrder.VELDEBEXMapEntities);
                posLocal.z = transform.localPosition.z;
                transform.localPosition = posLocal;
            }
        }
        else
        {
            TilemapInterface.I.NeedSortBuilding = true;

            // Skeleton still loading, so the idle logic waits.
            if (Spine == null || Spine.AnimationState == null)
            {
                return;
            }

            var tile = TilemapInterface.I.TileManager.Get(Pos.x, Pos.y);
            // If the current cell can no longer be built on, the unit jumps to a free tile, its
            // walk action is stopped, and it restarts idling.
            if (!tile.CanBuild())
            {
                tile = TilemapInterface.I.TileManager.GetFree(Pos);
                if (tile == null)
                {
                    gameObject.SetActiveEx(false);
                    return;
                }
                var posLocal = TilemapInterface.I.TilemapTouch.GetLocalPosWithCellPos(tile.Pos, (int)UICanvasOrder.VELDEBEXMapEntities);
                // Depth comes from the negated sibling index, the same rule the walk target uses.
                posLocal.z = -transform.GetSiblingIndex();
                transform.localPosition = posLocal;
                AVG.Action.StopAllActions(gameObject);
                Spine.AnimationState.SetAnimation(0, "idle", true);
                TilemapInterface.I.NeedSortBuilding = true;
                _idletime = (float)Utils.Rand.NextDouble() * 2 + 5;
                _idletype = IdleAction.Idle;
            }

            _idletime -= Time.deltaTime;
            if (_idletime <= 0)
            {
                // Usually 40% walk, 40% idle, 20% tap. After a Move, walking rises to 0.4 + 0.6 ×
                // 0.5 = 0.7. After a Tap, walk is 0.4, idle is 0.4 + 0.2 × 0.8 = 0.56, and another
                // tap only 0.04.
                var p = Utils.Rand.NextDouble();

                if (p < 0.4 || (_idletype == IdleAction.Move && Utils.Rand.NextDouble() > 0.5))
                {
                    if (Utils.Rand.NextDouble() < 0.7)
                    {
                        // A new direction is drawn 70% of the time; otherwise the last one is
                        // reused, so walks tend to continue straight.
                        _idleD = Utils.Rand.Next() % 4;
                    }
                    // m marks directions already tried; when a neighbour is missing or
                    // unbuildable, tile becomes null and the case jumps by goto to another
                    // direction. For example, with _idleD 1 and +y blocked, m[1] is marked and
                    // case 0 tries +x.
                    var m = new Dictionary<int, bool>() { { 0, false }, { 1, false }, { 2, false }, { 3, false } };
                    switch (_idleD)
                    {
                        case 0:
                            m[0] = true;
                            tile = TilemapInterface.I.TileManager.Get(Pos.x + 1, Pos.y);
                            if (tile == null || !tile.CanBuild())
                            {
                                tile = null;
                                if (!m[1])
                                {
                                    goto case 1;
                                }
                                else if (!m[2])
                                {
                                    goto case 2;
                                }
                                else if (!m[3])
                                {
                                    goto case 3;
                                }
                            }
                            break;
                        case 1:
                            m[1] = true;
                            tile = TilemapInterface.I.TileManager.Get(Pos.x, Pos.y + 1);
                            if (tile == null || !tile.CanBuild())
                            {
                                tile = null;
                                if (!m[0])
                                {
                                    goto case 0;
                                }
                                else if (!m[2])
                                {
                                    goto case 2;
                                }
                                else if (!m[3])
                                {
                                    goto case 3;
                                }
                            }
                            break;
                        case 2:
                            m[2] = true;
                            tile = TilemapInterface.I.TileManager.Get(Pos.x, Pos.y - 1);
                            if (tile == null || !tile.CanBuild())
                            {
                                tile = null;
                                if (!m[0])
                                {
                                    goto case 0;
                                }
                                else if (!m[1])
                                {
                                    goto case 1;
                                }
                                else if (!m[3])
                                {
                                    goto case 3;
                                }
                            }
                            break;
                        case 3:
                            m[3] = true;
                            tile = TilemapInterface.I.TileManager.Get(Pos.x - 1, Pos.y);
                            if (tile == null || !tile.CanBuild())
                            {
                                tile = null;
                                if (!m[0])
                                {
                                    goto case 0;
                                }
                                else if (!m[1])
                                {
                                    goto case 1;
                                }
                                else if (!m[2])
                                {
                                    goto case 3;
                                }
                            }
                            break;
                    }
                    // A null tile means no walkable neighbour was found, so the unit idles for
                    // another 5 to 7 seconds.
                    if (tile == null)
                    {
                        Spine.AnimationState.SetAnimation(0, "idle", true);
                        TilemapInterface.I.NeedSortBuilding = true;
                        _idletime = (float)Utils.Rand.NextDouble() * 2 + 5;
                        _idletype = IdleAction.Idle;
                    }
                    else
                    {
                        Spine.AnimationState.SetAnimation(0, "walk", true);
                        _idletype = IdleAction.Move;
                        var posLocal = TilemapInterface.I.TilemapTouch.GetLocalPosWithCellPos(tile.Pos, (int)UICanvasOrder.VELDEBEXMapEntities);
                        posLocal.z = -transform.GetSiblingIndex();
                        var actionmove = new AVG.ActMoveTo();
                        // A negative x scale mirrors the skeleton when the target lies to the
                        // left.
                        if (posLocal.x < transform.localPosition.x)
                        {
                            SpineNode.transform.localScale = new Vector3(-0.4f, 0.4f, 1);
                        }
                        else
                        {
                            SpineNode.transform.localScale = new Vector3(0.4f, 0.4f, 1);
                        }

                        actionmove.end = posLocal;
                        // The move and the countdown both last 1 second, so the next decision
                        // comes as the walk ends; Pos is updated only in onEnd.
                        actionmove.time = 1;
                        _idletime = 1;
                        actionmove.onEnd = delegate ()
                        {
                            Pos = tile.Pos;
                        };
                        actionmove.run(gameObject);
                    }
                }
                else if (p < 0.8f || (_idletype == IdleAction.Tap && Utils.Rand.NextDouble() > 0.2))
                {
                    Spine.AnimationState.SetAnimation(0, "idle", true);
                    _idletime = (float)Utils.Rand.NextDouble() * 2 + 5;
                    _idletype = IdleAction.Idle;
                }
                else
                {
                    // The tap plays once, and the countdown is its duration plus 1 second; OnClick
                    // can cut it short and return to idle.
                    var trackEntry = Spine.AnimationState.SetAnimation(0, "tap", false);

                    _idletype = IdleAction.Tap;
                    _idletime = trackEntry.Animation.Duration + 1.0f;
                }
            }
        }

        // Runs each frame because both the camera and the unit's depth can change.
        MoveTouchRectToCamera(TilemapInterface.I.TilemapTouch.Camera.transform);
    }
}

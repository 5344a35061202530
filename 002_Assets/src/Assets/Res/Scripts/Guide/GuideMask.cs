/*
 * Dims everything but one target RectTransform during a guide step and handles clicks on that
 * hole. SetTarget picks the target, and Update rebuilds the layout every frame: four masks
 * surround the target, a fifth covers it, and an arrow marks it. A click on the target either
 * triggers a building touch or forwards a synthetic click to the target. It then notifies Delegate
 * through OnSwallowClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuideMask : MonoBehaviour {
    public RectTransform Target;
    public RectTransform Arrow;
    public RectTransform[] Masks;
    public GameObject Delegate;
    public bool TilemapCamera;
    public bool Enabled = true;
    public bool Post = true;

    public int ReadyGuideId;
    /// <summary>
    /// 点击成功了
    /// </summary>
    public bool TouchSuccessed;

    void Awake() {
        SetTarget(null);
    }

    public void SetTarget(Transform trans) {
        Arrow.gameObject.SetActiveEx(false);
        if(trans == null) {
            Target = null;
            Masks[0].sizeDelta = new Vector2(Utils.DesignWidth, Utils.DesignHeight);
            Masks[0].anchoredPosition = Vector3.zero;
            for(int i = 1; i < Masks.Length; i++) {
                Masks[i].gameObject.SetActiveEx(false);
            }
        } else {
            Arrow.gameObject.SetActiveEx(false);
            Target = trans.GetComponent<RectTransform>();
            UpdateRect();
        }
    }

    private void UpdateRect() {
        if(Target == null) {
            return;
        }
        // Negative half of this mask's size, that is, its lower-left corner relative to its
        // centre, for example (-375,-667) for a 750×1334 mask.
        var maskSize = -this.GetComponent<RectTransform>().sizeDelta / 2;
        Vector2 pos = Vector3.zero;
        Vector2 targetSize = Target.sizeDelta;
        
        if(TilemapCamera) {
            var canvasCam = TilemapInterface.I.TilemapTouch.Camera;
            //建筑物上层两个Canvas大小相对。
            var targetCanvasTrans = Target.parent.parent.parent.parent;
            // The target's offset from the tilemap camera, raised by 50 units, is divided by
            // orthographicSize/375. A size of 375 leaves it unchanged, and a larger size shrinks
            // position and size alike.
            pos = (targetCanvasTrans.localPosition + Target.localPosition - canvasCam.transform.localPosition);
            pos.y += 50;
            pos /= TilemapInterface.I.TilemapTouch.Camera.orthographicSize / 375;
            targetSize /= TilemapInterface.I.TilemapTouch.Camera.orthographicSize / 375;
        } else {
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(ViewController.worldCamera, Target.position);
            Vector2 point;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), screenPoint, ViewController.worldCamera, out point);
            pos = point;
        }
        for(int i = 0; i < Masks.Length; i++) {
            Masks[i].gameObject.SetActiveEx(true);
        }

        // Moves the origin to this mask's lower-left corner, then to the target's lower-left
        // corner using its pivot. For a 100×100 target at (0,0) with pivot 0.5 in a 750×1334 mask,
        // pos becomes (325,617), xs becomes {-375,-50,50,375} and ys becomes {-667,-50,50,667}.
        pos -= maskSize;
        pos.x -= (targetSize.x * Target.pivot.x);
        pos.y -= (targetSize.y * Target.pivot.y);

        float[] xs = { maskSize.x, maskSize.x + pos.x, maskSize.x + pos.x + targetSize.x, -maskSize.x };
        float[] ys = { maskSize.y, maskSize.y + pos.y, maskSize.y + pos.y + targetSize.y, -maskSize.y };

        // Masks are placed by their lower-left corners. Mask 0 lies below the target, mask 1 to
        // its right, mask 2 above it and mask 3 to its left. The four strips tile the area without
        // overlap, and mask 4 covers the target itself.
        Masks[0].localPosition = new Vector3(xs[1], ys[0]);
        Masks[0].sizeDelta = new Vector2(xs[3] - xs[1], ys[1] - ys[0]);
        Masks[1].localPosition = new Vector3(xs[2], ys[1]);
        Masks[1].sizeDelta = new Vector2(xs[3] - xs[2], ys[3] - ys[1]);
        Masks[2].localPosition = new Vector3(xs[0], ys[2]);
        Masks[2].sizeDelta = new Vector2(xs[2] - xs[0], ys[3] - ys[2]);
        Masks[3].localPosition = new Vector3(xs[0], ys[0]);
        Masks[3].sizeDelta = new Vector2(xs[1] - xs[0], ys[2] - ys[0]);
        Masks[4].localPosition = new Vector3(xs[1], ys[1]);
        Masks[4].sizeDelta = new Vector2(xs[2] - xs[1], ys[2] - ys[1]);

        if(Arrow != null) {
            Vector2 arrowPos = new Vector2((xs[2] + xs[1]) * 0.5f, (ys[2] + ys[1]) * 0.5f);
            // When the target's centre lies below 0.7 of the half height, it gets an upright arrow
            // above it; otherwise it gets a flipped arrow below it. A centre y of 500 with a half
            // height of 667 gives 0.75, so the arrow goes below.
            ArrowType type = arrowPos.y / -maskSize.y < 0.7f ? ArrowType.偏上 : ArrowType.偏下;
            switch(type) {
                case ArrowType.偏上:
                    Arrow.localEulerAngles = new Vector3(0, 0, 0);
                    Arrow.localPosition = new Vector3(arrowPos.x, arrowPos.y + targetSize.y / 2 + 20);
                    break;
                case ArrowType.偏下:
                    Arrow.localEulerAngles = new Vector3(0, 0, 180);
                    Arrow.localPosition = new Vector3(arrowPos.x, arrowPos.y - targetSize.y / 2 - 20);
                    break;
            }
        }
    }

    private enum ArrowType {
        偏下,
        偏上,
    }

    public void OnRectClick() {
        if(Enabled) {
            if (UserModel<GuideModel, GuideConfig>.User.WaitType == GuideModel.Wait.TouchBuild) {

                // The building is reached four parents above the target, and it is read before
                // SetTarget(null) clears Target.
                var trans = Target.parent.parent.parent.parent;
                //防止两次点击
                this.SetTarget(null); 
                trans.GetComponent<BuildingUnit>().OnBuildingTouch();
                
                BubbleAVGHandlers.Handler.View.SkipWait();

                AudioPlayer.PlayUIClick("Sound/ui/button001");
            } else {
                TouchSuccessed = true;
                var target = Target.gameObject;
                //防止两次点击
                this.SetTarget(null);
                
                if (Post) {
                    // A ReadyGuideId of 0 means no id is pending. A pending id is written to
                    // StageGuideId once and then cleared.
                    if (ReadyGuideId != 0) {
                        UserModel<GuideModel, GuideConfig>.User.StageGuideId = ReadyGuideId;
                        ReadyGuideId = 0;
                    }
                    Utils.Log("【SendPointerEvent】");
                    ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                    if (Delegate != null) {
                        Delegate.SendMessage("OnSwallowClick");
                    }
                } else {
                    // With Post off, one click is swallowed without being forwarded, and Post is
                    // switched back on for the next click.
                    Post = true;
                    if (Delegate != null) {
                        Delegate.SendMessage("OnSwallowClick");
                    }
                }
            }
        } else {
            Post = true;
            OnScreenClick();
        }
    }

    public void OnScreenClick() {
        var model = UserModel<GuideModel, GuideConfig>.User;
        // While waiting for Focus, screen clicks are ignored and Enabled stays as it is.
        if (model.WaitType == GuideModel.Wait.Focus) {
            return;
        } 
        Enabled = true;
        if (Delegate != null) {
            Delegate.SendMessage("OnSwallowClick");
        }

        AudioPlayer.PlayUIClick("Sound/ui/button001");
    }

    void Update() {
        UpdateRect();
    }

    public void SetArrowVisible(bool v) {
        Arrow.gameObject.SetActiveEx(v);
    }
}

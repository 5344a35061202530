/*
 * Each frame, scales and slides this rect so it tracks the camera's zoom and horizontal pan over
 * Tilemap.
 */
using UnityEngine;

public class TilemapVision : MonoBehaviour
{
    public Camera Camera;
    public TilemapTouch Touch;
    public RectTransform Tilemap;

    //参考系数
    public float VisionXRange;
    //摄像机X位置发生的变化
    public float CameraXRange = 1019f;
    //视野缩放范围
    public float VisionScaleRange = 1f;

    Vector3 lastScale = Vector3.one;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {


        // ratio is 0 at NearestSize and 1 at FarestSize.
        float ratio = (Camera.orthographicSize - Touch.NearestSize) / (Touch.FarestSize - Touch.NearestSize);

        float minx = this.GetComponent<RectTransform>().sizeDelta.x;
        //可移动的范围
        CameraXRange = (Tilemap.sizeDelta.x - Camera.orthographicSize / Touch.NearestSize * Utils.DesignWidth) / 2;

        // Scale runs from 1 at full zoom-in to map width over own width at full zoom-out: own
        // width 1000, map 3000 and ratio 0.5 give 2, which leaves VisionXRange (3000-2000)/2 =
        // 500.
        VisionScaleRange = (Tilemap.sizeDelta.x / minx - 1) * ratio + 1;

        VisionXRange = (Tilemap.sizeDelta.x - minx * VisionScaleRange) / 2;
        this.transform.localScale = new Vector3(VisionScaleRange, VisionScaleRange, 1);

        //摄像机在地图滑动选择中的位置
        if (CameraXRange == 0)
            this.transform.localPosition = new Vector3(0, this.transform.localPosition.y, this.transform.localPosition.z);
        else
        {
            // Camera x as a fraction of its pan range places this rect across its own slack; a
            // zero range centres it instead of dividing by zero.
            float moveRatio = Camera.transform.localPosition.x / CameraXRange;
            this.transform.localPosition = new Vector3(moveRatio * VisionXRange, this.transform.localPosition.y, this.transform.localPosition.z);

        }
    }
}

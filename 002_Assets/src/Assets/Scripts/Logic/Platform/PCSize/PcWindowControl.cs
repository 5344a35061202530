/*
 * MonoBehaviour holding window size state for the PC build: current, last and temporary sizes,
 * border offsets, timing values and a 1600×900 default.
 */
using UnityEngine;

public class PcWindowControl : MonoBehaviour
{
    int currWidth;
    int currHeight;
    int lastWidth;
    int lastHeight;
    int tempWidth;
    int tempHeight;
    float borderX;
    float borderY;
    float lastTime;
    bool setWindow;

    float aspect = 1.7f;
    float interval = 0.5f;
    bool startUpdate = false;

    public Vector2Int defaultResolution = new Vector2Int(1600, 900);
}

/*
 * A page indicator dot that shows its selected state by enabling or disabling the Selected image,
 * leaving BG untouched.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PagePointTip : MonoBehaviour {
    /// <summary>
    /// 点的色块
    /// </summary>
    public UIImage BG;
    /// <summary>
    /// 选中样式
    /// </summary>
    public UIImage Selected;

    public void SetSelected(bool isShow) {
        Selected.enabled = isShow;
    }
}

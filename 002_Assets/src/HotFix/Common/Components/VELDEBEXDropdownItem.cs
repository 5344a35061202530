/*
 * Shows one dropdown option: SetData stores its index and copies the option's text and sprite into
 * the label and background, while Select and DeSelect toggle the checkmark and the UI selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

[AddComponentMenu("BYXUI/VELDEBEXDropdownItem")]
[RequireComponent(typeof(RectTransform), typeof(VELDEBEXButton))]
public class VELDEBEXDropdownItem : MonoBehaviour
{
    /// <summary>
    /// Item自身的索引
    /// </summary>
    public int index;
    /// <summary>
    /// 背景图片组件
    /// </summary>
    public UIImage background;
    /// <summary>
    /// 选中图标对象
    /// </summary>
    public UIImage checkmark;
    /// <summary>
    /// 显示文本组件
    /// </summary>
    public UIText label;

    /// <summary>
    /// Must be assigned, since Select calls it without a check.
    /// </summary>
    public VELDEBEXButton btn;

    /// <summary>
    /// 选中
    /// </summary>
    public void Select()
    {
        btn.Select();
        checkmark.gameObject.SetActiveEx(true);
    }
    /// <summary>
    /// 取消选中
    /// </summary>
    public void DeSelect()
    {
        // Clears whatever the current EventSystem has selected, not only this item.
        EventSystem.current.SetSelectedGameObject(null);
        checkmark.gameObject.SetActiveEx(false);
    }
    public void SetData(VELDEBEXDropdown.OptionData data, int index)
    {
        this.index = index;
        // Label and background are optional, but checkmark is not, because Select and DeSelect use
        // it directly.
        if (label)
            label.text = data.text;
        if (background)
            background.spriteInfo = data.spriteInfo;
    }
}

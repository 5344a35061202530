/*
 * A progress bar that fills its foreground image by a fraction and can show text. SetFillAmount
 * clamps the value into the 0 to 1 range, so 1.4 becomes 1, and then redraws.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 进度条: 前景图按比例填充, 可带进度文字
/// </summary>
public class VELDEBEXSlider : MonoBehaviour
{
    public UIImage SliderFG;
    public UIText ProgressText;

    protected float _percent;

    public float FillAmount
    {
        get { return _percent; }
    }

    public void SetFillAmount(float percent)
    {
        _percent = Mathf.Clamp01(percent);
        UpdateSlider();
    }

    public void SetProgressText(string text)
    {
        // The text widget is optional, so this is a no-op when it is not assigned.
        if (ProgressText != null)
        {
            ProgressText.SetText(text);
        }
    }

    /// <summary>
    /// Subclasses override this to draw progress another way. An unassigned image is skipped.
    /// </summary>
    protected virtual void UpdateSlider()
    {
        if (SliderFG)
        {
            SliderFG.fillAmount = _percent;
        }
    }
}

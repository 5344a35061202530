/*
 * Shows slider progress by setting the foreground width to a fraction of the width recorded at
 * Start, and moves an optional handle to the same fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class VELDEBEXMaskSlider : VELDEBEXSlider
{
    private Vector2 OriginSize;
    public SliderHandle Handle;

    void Start()
    {
        OriginSize = this.SliderFG.rectTransform.sizeDelta;
    }

    protected override void UpdateSlider()
    {
        if (this.SliderFG)
        {
            // Width scales with the percent, so a foreground 200 wide at 0.25 becomes 50 wide;
            // height keeps the recorded value.
            var mFgWidth = OriginSize.x * this._percent;
            this.SliderFG.rectTransform.sizeDelta = new Vector2(mFgWidth, OriginSize.y);
            if(Handle != null)
            {
                Handle.UpdateItemPos(_percent);
            }
        }
    }
}

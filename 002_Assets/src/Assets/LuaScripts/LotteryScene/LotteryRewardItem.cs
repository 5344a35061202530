/*
 * Shows one reward cell from a colon-separated string. Two parts give an element icon and text,
 * three parts add an item icon from the third part, and any other shape shows the whole string as
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 卡包奖励小格
/// </summary>
public class LotteryRewardItem : MonoBehaviour
{
    public UIText VELDEBEXText;
    public VELDEBEXImage VELDEBEXImage;
    public VELDEBEXImage VELDEBEXElementImage;

    public void SetData(string data)
    {
        if (data == null) return;

        string[] splitStrings = data.Split(':');

        // Both icons start hidden, so a reused cell drops the icons from its previous data.
        VELDEBEXElementImage.enabled = false;
        VELDEBEXImage.enabled = false;

        if (splitStrings == null || splitStrings.Length < 1)
        {
            VELDEBEXText.SetText(string.Empty);
            return;
        }

        if (splitStrings.Length == 2)
        {
            VELDEBEXElementImage.enabled = true;
            VELDEBEXElementImage.spriteInfo = GachaProbConfig.GetElementIcon(splitStrings[0]);
            SetText(splitStrings[1]);
        }
        else if (splitStrings.Length == 3)
        {
            VELDEBEXElementImage.enabled = true;
            VELDEBEXElementImage.spriteInfo = GachaProbConfig.GetElementIcon(splitStrings[0]);
            VELDEBEXImage.spriteInfo = GachaProbConfig.GetItemIcon(splitStrings[2]);
            VELDEBEXImage.enabled = true;
            SetText(splitStrings[1]);
        }
        else
        {
            SetText(data);
        }
    }

    protected void SetText(string data)
    {
        //大于7个字要来了
        VELDEBEXText.fontSize = data.Length < 7 ? 18 : (data.Length > 7 ? 14 : 16);

        VELDEBEXText.SetText(data);
    }
}

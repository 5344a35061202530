/*
 * A single tab button that shows its caption as either a sprite or a text label, can show a red
 * tip marker, and reports clicks to the TabHeader that owns it by index.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 标签
/// </summary>
public class TabHead : MonoBehaviour
{
    public UIImage HeadImage;
    public UIText HeadLabel;

    public GameObject RedTipGo;

    [HideInInspector]
    public int HeadIndex;
    [HideInInspector]
    public string HeadString;
    [HideInInspector]
    public TabHeader Header;

    public HeadType Type = HeadType.Text;

    private bool _isSelected = false;

    public enum HeadType
    {
        Image,
        Text,
    }

    /// <summary>
    /// In Image mode the string is used as a sprite key for Loader and the label is hidden; in Text
    /// mode it becomes the label text and the image is hidden. A widget that is null is skipped,
    /// and HeadString stores the string in both modes.
    /// </summary>
    public void SetInfo(string str)
    {
        if (Type == HeadType.Image)
        {
            if (HeadLabel != null)
            {
                HeadLabel.gameObject.SetActiveEx(false);
            }
            if (HeadImage != null)
            {
                HeadImage.spriteInfo = Loader.GetSpriteInfo(str);
                HeadImage.SetNativeSize();
                HeadImage.gameObject.SetActiveEx(true);
            }
        }
        else
        {
            if (HeadLabel != null)
            {
                HeadLabel.text = str;
                HeadLabel.gameObject.SetActiveEx(true);
            }
            if (HeadImage != null)
            {
                HeadImage.gameObject.SetActiveEx(false);
            }
        }
        HeadString = str;
    }

    public void SetRedTip(bool NeedRedTip)
    {
        if (RedTipGo != null)
        {
            // The marker is only toggled when its state actually changes.
            if (RedTipGo.activeSelf != NeedRedTip)
            {
                RedTipGo.SetActiveEx(NeedRedTip);
            }
        }
    }

    public void OnButtonClick()
    {
        // Header and HeadIndex are set by TabHeader.Start, so a click before that would have no
        // header to call.
        Header.OnHeadClick(HeadIndex);
    }
}

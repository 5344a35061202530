/*
 * Base for book info panels, holding the shared icon, name and introduction references and two
 * white colors, one opaque and one fully transparent. SetDefault empties both texts, skipping any
 * that are not assigned.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class SubBookInfoView : ViewController
{
    public UIImage Icon;

    public UIImage IconFrame;

    public UIText VELDEBEXNameText;

    public UIText VELDEBEXIntroduceText;      //简介

    public GameObject InfoNode;//info


    protected Color NormalColor = new Color(1f, 1f, 1f, 1f);
    protected Color TransparentColor = new Color(1f, 1f, 1f, 0f);

    public void SetDefault()
    {
        if (VELDEBEXNameText != null) VELDEBEXNameText.text = string.Empty;
        if (VELDEBEXIntroduceText != null) VELDEBEXIntroduceText.text = string.Empty;
    }
}

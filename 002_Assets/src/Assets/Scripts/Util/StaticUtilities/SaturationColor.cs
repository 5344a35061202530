/*
 * SetSaturation writes the value into a saturation material, loaded from Resources when none is
 * set, and assigns it to every UIImage on this object and its children. It also turns all such
 * Text grey and turns off raycasting on both, so those graphics no longer take clicks. None of
 * this is undone, so any saturation value greys the text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SaturationColor : MonoBehaviour
{
    public Material material;
    [Range(0,3)]
    public float saturation = 1.0f;
    public Dictionary<string, Color> TextColors = new Dictionary<string, Color>();
    public void SetSaturation(float _saturation)
    {
        saturation = _saturation;

        if(material == null)
        {
            material = Resources.Load<Material>("Effect/Common/SaturationMaterial");
        }
        material.SetFloat("Saturation", saturation);
        var imgs = this.transform.GetComponentsInChildren<UIImage>();
        foreach (var img in imgs)
        {
            img.material = material;
            img.raycastTarget = false;
        }

        var texts = this.transform.GetComponentsInChildren<Text>();
        foreach (var txt in texts)
        {
            txt.color = Color.gray;
            txt.raycastTarget = false;
        }
    }
}

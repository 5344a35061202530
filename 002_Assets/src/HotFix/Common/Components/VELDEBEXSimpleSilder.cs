/*
 * Holds a slider's background and foreground images, a tag RectTransform and a width that defaults
 * to 374, all as public fields.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VELDEBEXSimpleSilder : MonoBehaviour, IDragHandler
{
    public UIImage SliderBG;
    public UIImage SliderFG;
    public RectTransform SliderTag;

    public float SliderWidth = 374;

    //拖拽中
    public void OnDrag(PointerEventData eventData)
    {

    }  

}

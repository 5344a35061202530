/*
 * Swaps every Graphic on this object and its children to a gray material while enabled, and gives
 * each one back its own material when disabled. The originals are kept in a dictionary that is
 * filled in Awake and topped up when children change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GrayColor : MonoBehaviour {

    private Material GrayMaterial;
    private Graphic _graphic = null;
    private Dictionary<Graphic, Material> OldMaterials = new Dictionary<Graphic, Material>();
    void Awake () {
        GrayMaterial = Resources.Load<Material>("Effect/GrayMaterial");
        var button = GetComponent<VELDEBEXButton>();
        if (button != null)
        {
            _graphic = button.targetGraphic;
            OldMaterials[_graphic] = _graphic.material;
        }

        var graphics = transform.GetComponentsInChildren<Graphic>();
        foreach (var graphic in graphics)
        {
            OldMaterials[graphic] = graphic.material;
        }
    }

    private void OnTransformChildrenChanged()
    {
        var graphics = transform.GetComponentsInChildren<Graphic>();
        foreach (var graphic in graphics)
        {
            // Already-known graphics are skipped so their stored original is not overwritten with
            // the gray material.
            if (OldMaterials.ContainsKey(graphic)) continue;
            OldMaterials[graphic] = graphic.material;
            // New children are grayed at once only while the component is active; otherwise
            // OnEnable grays them later.
            if (isActiveAndEnabled) graphic.material = GrayMaterial;
        }
    }

    private void OnEnable()
    {
        foreach (var item in OldMaterials)
        {
            item.Key.material = GrayMaterial;
        }
    }

    private void OnDisable()
    {
        foreach (var item in OldMaterials)
        {
            item.Key.material = item.Value;
        }
    }
}

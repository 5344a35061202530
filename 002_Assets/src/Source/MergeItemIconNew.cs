/*
 * A table cell that hands all drawing and input to a ResourceIcon spawned from a prefab. OnCreate
 * must run before ResetAction or either setter, because they all use that spawned icon. Only the
 * selection highlight is kept on this cell itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class MergeItemIconNew : TableViewCell {
    public GameObject IconObj;
    public GameObject ReSourceIconPrefab;
    public GameObject SelectedGo;

    ResourceIcon _resourceIcon;

    public Reward MergeReward;
    
    public static Vector2 CellSize = new Vector2(122f, 140f);

    public override void OnCreate() {
        base.OnCreate();
        // The spawned icon is parented to this cell's rect, centred on it and scaled to 0.8.
        var resourceObj = Instantiate(ReSourceIconPrefab, rectTransform);
        var rect = resourceObj.GetComponent<RectTransform>();
        rect.anchoredPosition = Vector2.zero;
        rect.localScale = Vector3.one * 0.8f;
        _resourceIcon = resourceObj.GetComponent<ResourceIcon>();
        _resourceIcon.OnCreate();
        
        // The icon's click and long-touch are wired to this cell's own handlers right after it is
        // created.
        ResetAction(OnCellClick, OnLongTouch);
    }

    public override void ResetAction(UnityAction click = null, UnityAction longTouched = null) {
        _resourceIcon.ResetAction(click, longTouched);
    }

    public void SetCRUint(CRUnit cfg, long count) {
        _resourceIcon.SetCrUnit(cfg, true);
        _resourceIcon.SetResourceHaveNeed(cfg, count);
    }

    public void SetConfig(CombineConfig config) {
        _resourceIcon.SetResourceInMerge(config);
        // The recipe reward is kept in a public field so it can be read from the cell after it is
        // filled.
        MergeReward = config.Reward;
    }
    public void SetSelected(bool isSelected) {
        if (isSelected != SelectedGo.activeSelf)
            SelectedGo.SetActiveEx(isSelected);
    }
}

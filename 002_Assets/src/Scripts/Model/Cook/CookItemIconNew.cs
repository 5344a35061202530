/*
 * Hosts an ItemIconNew created from a prefab inside a table cell, forwards its click and
 * long-touch actions, and shows a configured item as a need of 1 against the owned count.
 */
using UnityEngine;

public class CookItemIconNew : TableViewCell
{
    public static Vector2 CellSize = new Vector2(120f, 120f);

    public GameObject IconObj;
    public GameObject ItemIconPrefab;

    private ItemIconNew _itemIcon;
    private ItemConfig _config;
    private bool isInit;
    
    public override void OnCreate()
    {
        base.OnCreate();
        // OnCreate must run before SetConfig, since the inner icon only exists after this call.
        GameObject go = Object.Instantiate(ItemIconPrefab, rectTransform);

        var view = go.GetComponent<RectTransform>();
        view.anchoredPosition = Vector2.zero;

        _itemIcon = go.GetComponent<ItemIconNew>();
        _itemIcon.ResetAction(OnCellClick, OnLongTouch);
    }

    public void SetConfig(ItemConfig cfg)
    {
        _config = cfg;
        _itemIcon.SetModelCostNum(cfg, 1);
    }

    private void OnLongTouchCookItemIconNew()
    {
        _config.OpenInfoView();
    }

    public void PlayAudio(string path) {
        // The inner icon's own button sound is suppressed; an empty path plays nothing.
        _itemIcon.ignoreBtnAudio = true;
        if (!string.IsNullOrEmpty(path)) {
            AudioPlayer.PlayUIClick(path);
        }
    }
}

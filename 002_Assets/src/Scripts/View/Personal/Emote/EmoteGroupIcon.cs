/*
 * Shows one emote group as a tab cell. SetConfig fills in the name and the recommend and lock
 * marks, and highlights the cell if its model is the selected group in EmoteGroupModel. A static
 * reference keeps at most one cell highlighted across all instances. Clicking selects the group
 * and notifies the view. Dragging a group that is neither recommended nor missing its item config
 * shows a faded copy under the pointer and hands the drop to view.DropDown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class EmoteGroupIcon : TableViewCell
{
    public static Vector2 CellSize = new Vector2(170, 70);
    /// <summary>
    /// Shared by every cell; SetSelectState(true) clears the previous holder before taking its
    /// place.
    /// </summary>
    static EmoteGroupIcon SelectedIcon;

    public EmoteView view;
    
    public UIImage Icon;
    public UIImage lockIcon;
    public UIImage BG;
    public UIImage RecommendIcon;
    public SpriteInfo SelectedSprite;

	public UIText groupName;
    public RectTransform dropDownArea;

    private EmoteGroupIcon dragIcon;

    public EmoteGroupModel _model;
    public void SetConfig(EmoteGroupModel model)
    {
        _model = model;
        RecommendIcon.gameObject.SetActiveEx(_model.isRecommended);
        if (_model.itemConfig != null)
        {
            groupName.text = _model.itemConfig.item_name;
        }
        else
        {
        	// Groups without an item config get a fixed localized name.
        	groupName.text = TextConfig.Tr(11800003);
        }
		SetOpenState();
        SetSelectState(_model == EmoteGroupModel.selectGroup);
    }

    private void SetOpenState()
    {
        if (_model.isOpen)
        {
            lockIcon.gameObject.SetActiveEx(false);
            groupName.alignment = TextAnchor.MiddleCenter;
        }
        else
        {
            lockIcon.gameObject.SetActiveEx(true);
            // Locked groups shift the name left, since the lock icon is shown beside it.
            groupName.alignment = TextAnchor.MiddleLeft;
        }
    }

    public void SetSelectState(bool isSelected)
    {
        if (isSelected)
        {
            if (SelectedIcon != null && SelectedIcon != this)
            {
                SelectedIcon.SetSelectState(false);
            }
            // A selected cell swaps in SelectedSprite and a larger font (22 instead of 20);
            // clearing the override restores the normal background.
            BG.overrideSpriteInfo = SelectedSprite;
            SelectedIcon = this;
            groupName.fontSize = 22;
        }
        else
        {
            BG.overrideSpriteInfo = null;
            groupName.fontSize = 20;
        }
    }

    public void OnPointerClick()
    {
        // Clicks are ignored while view.isMove is set, and also when the group is already
        // selected.
        if (view.isMove) return;
        if (EmoteGroupModel.selectGroup != _model)
        {
            EmoteGroupModel.selectGroup = _model;
            SetSelectState(true);
            view.OnTabChenge();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (_model.isRecommended || _model.itemConfig == null || view.isMove)return;
        // The copy is parented to the view and faded to 30 percent; turning off blocksRaycasts
        // lets pointer events reach whatever lies under it.
        dragIcon = Instantiate(this, view.transform, false);
        CanvasGroup canvasGroup = dragIcon.gameObject.AddComponent<CanvasGroup>();
        canvasGroup.alpha = 0.3f;
        canvasGroup.blocksRaycasts = false;
    }
    
    public void OnDrag(PointerEventData eventData)
    {
        if (_model.isRecommended || _model.itemConfig == null || view.isMove) return;
        
        Vector2 pos;
        // Converts the screen point into the view's local space, the same space the copy lives in,
        // so the copy follows the pointer.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(view.transform as RectTransform, eventData.position, eventData.pressEventCamera, out pos);
        dragIcon.transform.localPosition = pos;
    }
    
    public void OnEndDrag(PointerEventData eventData)
    {
        if (_model.isRecommended || _model.itemConfig == null || view.isMove) return;
        // The copy is destroyed before the view handles the drop for this cell.
        Destroy(dragIcon.gameObject);
        view.DropDown(eventData, this);
    }
}

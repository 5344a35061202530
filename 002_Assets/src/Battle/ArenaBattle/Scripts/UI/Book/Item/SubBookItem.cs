/*
 * Base book cell that tracks selection and scales the selection markers. On select it asks
 * BookTipMgr for a tip, and on deselect or destruction it hands the tip back.
 */
using UnityEngine;

public class SubBookItem : TableExpandViewCell {
    public UIImage IconBG;
    public UIImage Icon;
    public UIImage Frame;
    public UIImage Element;
    public UIImage Selected;
    public UIImage EmptySelected;
    public UIImage NewTag;
    public UIText RoleID;
    public UIText RoleName;
    public GameObject NullNode;
    public GameObject InfoNode;
    public BookTipView BookTipView;
    public bool IsSelected {
        get;
        private set;
    }
    /// <summary>
    /// Searches the children on every read, separately from the serialized BookTipView field.
    /// </summary>
    public BookTipView GetBookTipView {
        get {
            return transform.GetComponentInChildren<BookTipView>();
        }
    }
    public virtual void SetSelected(bool selected) {
        IsSelected = selected;
        Selected.SetScaleEx(selected);

        // EmptySelected may be unassigned, so it is checked before use.
        if (EmptySelected != null) {
            EmptySelected.SetScaleEx(selected);
        }
        if (!selected) {
            BookTipMgr.Recycle(this);
        } else {
            BookTipMgr.SetBookTip(this);
        }
    }
	public virtual void SetNewTag(bool selected){
		NewTag.SetScaleEx (selected);
	}
    /// <summary>
    /// Clears both labels and the new tag; subclasses fill them in afterwards.
    /// </summary>
    public void SetDefault() {
         SetNewTag(false);
        RoleID.text = string.Empty;
        RoleName.text = string.Empty;
    }
    /// <summary>
    /// Returns any tip to BookTipMgr when the cell is destroyed.
    /// </summary>
    private void OnDestroy() {
        Recycle();
    }
	private void Recycle(){
		BookTipMgr.Recycle (this);
	}
}

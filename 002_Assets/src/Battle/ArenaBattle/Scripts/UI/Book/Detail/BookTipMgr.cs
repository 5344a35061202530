/*
 * Keeps at most one book item's tip visible by remembering the current item and its tip; setting a
 * different item first hides the previous one's tip.
 */
using UnityEngine;

/// <summary>
/// 图鉴格子的提示框：同一时间只在一个选中的格子上显示
/// </summary>
public static class BookTipMgr
{
    private static SubBookItem mCurrent;
    private static BookTipView mTip;

    public static void SetBookTip(SubBookItem item)
    {
        if (mCurrent != null && mCurrent != item)
        {
            Recycle(mCurrent);
        }
        // Uses the item's existing tip first and falls back to GetBookTipView. If neither exists,
        // the method returns after any previous tip was already hidden, and no item is left
        // current.
        BookTipView tip = item.BookTipView != null ? item.BookTipView : item.GetBookTipView;
        if (tip == null)
        {
            return;
        }
        mCurrent = item;
        mTip = tip;
        tip.SetBookTip(item.GetComponent<RectTransform>(), item.Index);
    }

    public static void Recycle(SubBookItem item)
    {
        if (item == null || item != mCurrent)
        {
            return;
        }
        if (mTip != null)
        {
            mTip.gameObject.SetActiveEx(false);
        }
        mCurrent = null;
        mTip = null;
    }
}

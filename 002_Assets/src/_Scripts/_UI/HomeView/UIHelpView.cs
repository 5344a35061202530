/*
 * Shows help text a page at a time: SetPages swaps in a page list and returns to page one, the
 * next and previous handlers step m_Page with wraparound, and RefreshUI blanks both texts when
 * there are no pages.
 */
using System.Collections.Generic;
using UnityEngine;

// 游戏帮助：分页显示帮助文字
public class UIHelpView : ViewController
{
    [TextArea]
    public List<string> Pages = new List<string>();
    public UIText Content;
    public UIText PageText;

    private int m_Page = 0;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public void SetPages(List<string> pages)
    {
        Pages = pages;
        m_Page = 0;
        RefreshUI();
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        if (Pages.Count == 0)
        {
            Content.text = string.Empty;
            PageText.text = string.Empty;
            return;
        }
        Content.text = Pages[m_Page];
        PageText.text = (m_Page + 1) + "/" + Pages.Count;
    }

    public void OnNextClick()
    {
        if (Pages.Count == 0)
            return;
        m_Page = (m_Page + 1) % Pages.Count;
        RefreshUI();
    }

    public void OnLastClick()
    {
        if (Pages.Count == 0)
            return;
        // Adding Count before the modulo keeps the index non-negative: on page 0 of 3 it gives (0
        // - 1 + 3) % 3 = 2, the last page.
        m_Page = (m_Page - 1 + Pages.Count) % Pages.Count;
        RefreshUI();
    }
}

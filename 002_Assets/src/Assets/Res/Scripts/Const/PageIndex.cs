/*
 * Drives a page control. SetPageShow stores the current and total pages, writes the
 * "current/total" label, and shows Last or Next only when a neighbouring page exists. Clicks and
 * typed input only request a page through Changed. The stored page changes only when SetPageShow
 * is called again.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Serializable]
public class PageIndexChanged : UnityEvent<int> { }

public class PageIndex : MonoBehaviour {
    public VELDEBEXButton LastBtn;
    public VELDEBEXButton NextBtn;
    public UIText PageTip;
    public InputField PageInput;
    public PageIndexChanged Changed;
    string PageTipFormat = "<size=24>{0}</size><size=24>/{1}</size>";
    private int _currentPage;
    private int _totalPage;
    
    public void OnClickLast() {
        if (Changed != null) {
            Changed.Invoke(_currentPage - 1);
        }
    }
    public void OnClickNext() {
        if (Changed != null) {
            Changed.Invoke(_currentPage + 1);
        }
    }
    public void OnPageChanged(string page) {

    }
    /// <summary>
    /// Text that does not parse fires nothing. A number above the total is cut down to the total,
    /// while lower numbers pass unchecked. The input box is hidden either way.
    /// </summary>
    public void OnPageSubmit(string page) {
        int pageNum = 1;
        if(int.TryParse(page,out pageNum)) {
            if(pageNum > _totalPage) {
                pageNum = _totalPage;
            }
            if(Changed != null) {
                Changed.Invoke(pageNum);
            }
        }
        PageInput.gameObject.SetActiveEx(false);
    }

    public void SetPageShow(int current, int totalPage) {
        _currentPage = current;
        _totalPage = totalPage;
        // A current page above the total is clamped, so 7 of 5 shows as 5/5.
        if(_currentPage>_totalPage) {
            _currentPage = _totalPage;
        }
        var text = string.Format(PageTipFormat, _currentPage, _totalPage);
        LastBtn.SetActiveEx(_currentPage > 1);
        NextBtn.SetActiveEx(_currentPage < _totalPage);
        PageTip.text = text;
    }

    public void OnClickPage() {
        PageInput.gameObject.SetActiveEx(true);
        PageInput.Select();
        PageInput.text = _currentPage.ToString();
    }
}

/*
 * Extends the grid book view with a tab header: Awake subscribes OnBookTabChanged to TabHeader,
 * and each tab change stores the index in TabIndex and BookModel.JumpTabIndex, then TabChanged
 * clears the selection back to index 0 and refreshes the info panel.
 */
using UnityEngine;

/// <summary>
/// 带分页标签的图鉴
/// </summary>
public class SubTabBookBriefInfoView<T> : SubGridBookBriefInfoView<T> where T : ConfigModel<T>, new()
{
    public TabControl TabHeader;

    protected int TabIndex;

    protected override void Awake()
    {
        base.Awake();
        if (TabHeader != null)
        {
            TabHeader.OnTabChange.AddListener(OnBookTabChanged);
        }
    }

    public void OnBookTabChanged(int index, GameObject tab)
    {
        TabIndex = index;
        BookModel.JumpTabIndex = index;
        TabChanged();
    }

    /// <summary>
    /// 切换分页：清掉选中，子类设置分页类型后取数据
    /// </summary>
    protected virtual void TabChanged()
    {
        SelectedBookConfig = null;
        SelectedBookItem = null;
        SelectedIndex = 0;
        SetSelectedBookInfo();
    }
}

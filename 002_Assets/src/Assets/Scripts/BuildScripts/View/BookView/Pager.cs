/*
 * Splits a list into 1-based pages. Page counts are computed only in SetData. Next and Previous
 * move one page within bounds and fire the change action, while SetPageIndex does not. GetData
 * returns the slice for the current page.
 */
using System;
using System.Collections.Generic;

public class Pager<TRecord>
{
    protected const int DEFAULT_PAGE_SIZE = 16;
    protected int PageSize;
    protected int TotalPage;
    protected int TotalCount;
    protected List<TRecord> Records;
    protected Action ChangedAction;

    public int PageIndex { get; private set; }

    public Pager()
    {
        PageIndex = 1;
        PageSize = DEFAULT_PAGE_SIZE;
    }

    public Pager(int index, int size)
    {
        PageIndex = index;
        PageSize = size;
    }

    /// <summary>
    /// Rounds the page count up and clamps the index: 35 records of 16 give 3 pages. With no
    /// records, TotalPage is 0 and the index ends at 0.
    /// </summary>
    private void SetTotalPage()
    {
        TotalCount = Records.Count;
        TotalPage = TotalCount / PageSize;
        if (TotalCount % PageSize > 0) TotalPage++;
        if (PageIndex < 1) PageIndex = 1;
        if (PageIndex > TotalPage) PageIndex = TotalPage;
    }

    public void Refresh()
    {
        if (ChangedAction != null) ChangedAction();
    }

    public Pager<TRecord> SetChangeAction(Action action)
    {
        ChangedAction = action;
        return this;
    }

    public Pager<TRecord> SetData(List<TRecord> records)
    {
        Records = records;
        SetTotalPage();
        return this;
    }

    public Pager<TRecord> SetPageIndex(int index)
    {
        PageIndex = index;
        return this;
    }

    public Pager<TRecord> SetPageSize(int size)
    {
        PageSize = size;
        return this;
    }

    public bool HasNextPage()
    {
        return PageIndex < TotalPage;
    }

    public bool HasPrevPage()
    {
        return PageIndex > 1;
    }

    public void Next()
    {
        if (TotalPage <= 0) return;
        if (PageIndex >= TotalPage) return;
        PageIndex++;
        if (ChangedAction != null) ChangedAction();
    }

    public void Previous()
    {
        if (TotalPage <= 0) return;
        if (PageIndex <= 1) return;
        PageIndex--;
        if (PageIndex < 1) PageIndex = 1;
        if (ChangedAction != null) ChangedAction();
    }

    public List<TRecord> GetData()
    {
        var list = new List<TRecord>();
        // An index below 1, as after empty data, returns an empty list.
        if (PageSize == 0 || PageIndex < 1 || Records == null || Records.Count <= 0) return list;
        // Page 3 of size 16 reads indices 32 to 47, stopping at the list end: 35 records give 3
        // items.
        int start = (PageIndex - 1) * PageSize;
        int end = PageIndex * PageSize;
        for (int i = start; i < end; i++)
        {
            if (i >= Records.Count) break;
            list.Add(Records[i]);
        }
        return list;
    }
}

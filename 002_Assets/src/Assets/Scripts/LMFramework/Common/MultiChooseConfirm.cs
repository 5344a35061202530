using System.Collections.Generic;

/// <summary>
/// 多选排序确认：两组选中的值
/// </summary>
public delegate void MultiChooseConfirm(List<int> sort1, List<int> sort2);

/*
 * Dialog that lists the team's trump stat bonuses, grouped by element. SetModel stores the team
 * and rebuilds the list. The first trump adds its MasterSkill and each other trump adds its
 * SubSkill. Every element or all-target filter on a skill adds that skill's stat unit to the group
 * for that element, and all-target filters go under -999. The groups are sorted by element and the
 * table is reloaded. The table callbacks then read sizes and data from the sorted list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TeamEditTrumpAdditionView : ViewController,ITableViewDataSource
{
	public TableViewController TableView;
    protected TeamModel mTeamModel;
    private TrumpElementAdditionInfo trumpElement;
    /// <summary>
    /// Holds one entry per element, because AddTrumpAddition merges by Element before it adds.
    /// </summary>
    protected List<TrumpElementAdditionInfo> mTrumpAdditions = new List<TrumpElementAdditionInfo>();

    public override ViewQueue MyViewQueue
    {
        get
        {
            return ViewQueue.DialogView;
        }
    }

    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.None;
        }
    }

    public void SetModel(TeamModel model)
    {
        mTeamModel = model;
        SetTrumpAdditionInfo();
    }

    protected void SetTrumpAdditionInfo()
    {
        mTrumpAdditions.Clear();
        // Both early returns leave the list empty and come before TableView.Reload.
        if (mTeamModel == null) return;
        List<TrumpModel> trumpList = mTeamModel.teamTrumps;
        if (trumpList == null || trumpList.Count <= 0) return;
        TrumpModel model = null;
        for (int i = 0, max = trumpList.Count; i < max; i++)
        {
            model = trumpList[i];
            if(model == null)continue;
            // Called on each config before its MasterSkill or SubSkill is read.
            model.Config.SetSubSkillInfo();
            // Only index 0 supplies a master skill, so a null first trump means no master skill is
            // added.
            SetTrumpAdditions(i == 0 ? model.Config.MasterSkill : model.Config.SubSkill);
        }
        mTrumpAdditions.Sort(TrumpAdditionSort);
        TableView.Reload();
    }

    /// <summary>
    /// Sorts ascending by Element, so -999 comes first. Elements are unique in the list, so the
    /// fallback 1 is reached only when an entry is compared with itself.
    /// </summary>
    protected int TrumpAdditionSort(TrumpElementAdditionInfo a1, TrumpElementAdditionInfo a2)
    {
        if (a1.Element.CompareTo(a2.Element) != 0)
        {
            return a1.Element.CompareTo(a2.Element);
        }
        return 1;
    }

    protected void SetTrumpAdditions(SubSkillConfig subSkill)
    {
        if (subSkill == null) return;
        // Nothing is added if Create gives no range or the range has no filters.
        Com_TargetRange tr = subSkill.Create();
        if (tr == null || tr.Filter == null || tr.Filter.Count <= 0) return;
        // Filter types other than element and all are ignored. Each accepted filter adds the same
        // PropertyRate.Unit.
        foreach (var filter in tr.Filter)
        {
            if (filter.Type == Com_TargetRange.TargetRangeType.element)
            {
                AddTrumpAddition(filter.Value, subSkill.PropertyRate.Unit);
            }
            else if (filter.Type == Com_TargetRange.TargetRangeType.all)
            {
                AddTrumpAddition(-999, subSkill.PropertyRate.Unit);
            }
        }
    }

    protected void AddTrumpAddition(int element, OperationUnit unit)
    {
        // The trumpElement field is only reused as a scratch reference for the entry that was
        // found or created.
        trumpElement = mTrumpAdditions.Find(add => add.Element == element);
        if (trumpElement == null)
        {
            trumpElement = new TrumpElementAdditionInfo();
            trumpElement.Element = element;
            trumpElement.AddOrReplaceAttribute(unit);
            mTrumpAdditions.Add(trumpElement);
        }
        else
        {
            trumpElement.AddOrReplaceAttribute(unit);
        }
    }

    /// <summary>
    /// The width is fixed at 450. An index past the list gets a random height from 100 to 199,
    /// because the integer Random.Range excludes its maximum. Other indexes use the entry's
    /// CellSize.
    /// </summary>
    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        Vector2 size = Vector2.zero;
        size.x = 450;
        if (index >= mTrumpAdditions.Count)
        {
            size.y = UnityEngine.Random.Range(100, 200);
        }
        else
        {
            size = mTrumpAdditions[index].CellSize;
        }
        return size;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return mTrumpAdditions.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as TeamEditTrumpAdditionCell).SetData(mTrumpAdditions[cell.Index]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
}

/// <summary>
/// Gathers the stat bonuses for one element, merged by unit name, and keeps the cell size that fits
/// them.
/// </summary>
public class TrumpElementAdditionInfo
{
    public int Index;
    public int Element;
    public List<TrumpAttributeAdditionInfo> TrumpAttributes;
    public Vector2 CellSize;
    protected int PageSize = 2;
    protected int Row;
    protected TrumpAttributeAdditionInfo trumpAttribute;

    protected int TotalCount
    {
        get
        {
            return TrumpAttributes == null ? 0 : TrumpAttributes.Count;
        }
    }
    /// <summary>
    /// A new unit name adds an entry whose Index is the enum value of the name, whose TextID is the
    /// enum description read as an int, and whose AdditionValue starts at unit.value. A repeated
    /// name adds to the value already in the list, so values 5 then 3 give 8. The cell size is
    /// recomputed after every add.
    /// </summary>
    public void AddOrReplaceAttribute(OperationUnit unit)
    {
        if (TrumpAttributes == null) TrumpAttributes = new List<TrumpAttributeAdditionInfo>();
        trumpAttribute = TrumpAttributes.Find(add => add.Unit.name == unit.name);
        if (trumpAttribute == null)
        {
            trumpAttribute = new TrumpAttributeAdditionInfo();
            trumpAttribute.Unit = unit;
            trumpAttribute.Index = (int)unit.name;
            trumpAttribute.TextID = ((Enum)unit.name).GetDescription().ToInt();
            trumpAttribute.AdditionValue += unit.value;
            TrumpAttributes.Add(trumpAttribute.DeepClone());
        }
        else
        {
            trumpAttribute.AdditionValue += unit.value;
        }
        SetCellSize();
    }

    public SpriteInfo GetElementIcon()
    {
        return GameImageTool.GetElementIcon(Element);
    }
    public void Sort()
    {
        if (TrumpAttributes == null) return;
        TrumpAttributes.Sort(TrumpAttributeSort);
    }

    /// <summary>
    /// Orders attributes by Index in ascending order. Names are unique, so the fallback 1 happens
    /// only when an entry is compared with itself.
    /// </summary>
    protected int TrumpAttributeSort(TrumpAttributeAdditionInfo a1, TrumpAttributeAdditionInfo a2)
    {
        if (a1.Index.CompareTo(a2.Index) != 0)
        {
            return a1.Index.CompareTo(a2.Index);
        }
        return 1;
    }
    public void SetCellSize()
    {
        CellSize = Vector2.zero;
        CellSize.x = 450;
        // Attributes are laid out two per row, so Row is the count divided by two and rounded up.
        // Three attributes give 2 rows and a height of 110, and none give a height of 40.
        Row = (TotalCount + PageSize - 1) / PageSize;
        CellSize.y = Row * 35 + 40;
    }
}

[Serializable]
public class TrumpAttributeAdditionInfo
{
    public int Index;
    public OperationUnit Unit;
    public int TextID;
    public int AdditionValue;
}

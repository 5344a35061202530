/*
 * Builds a row or grid of toggleable options from HeadTexts by cloning a hidden template, and
 * keeps the list of chosen indices in step with each option's selected look. Init measures and
 * places the clones. OnClick flips one index and raises Choosed with the live list. SetChooseState
 * swaps in new texts and an outside list. With FirstSetAll on, index 0 acts as a select-all item
 * tied to FirstState, and Start and ResetAll call Init only while no heads exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// UnityEvent carrying the chosen indices; it is serializable so listeners can be wired in the
/// Inspector.
/// </summary>
[Serializable]
public class MultiChoosed : UnityEngine.Events.UnityEvent<List<int>> { } 

public class MultiChooser : MonoBehaviour {

    public UIText TabText;
    public MultiChoose TabHead;

    public string[] HeadTexts;

    public MultiChoosed Choosed;

    public bool FirstSetAll;
    /// <summary>
    /// Tracks whether the select-all state is on; ResetAll toggles it, and OnClick updates it in
    /// select-all mode.
    /// </summary>
    private bool FirstState;

    /// <summary>
    /// A negative value keeps all options on one row; a positive value wraps them into rows of that
    /// many.
    /// </summary>
    public int ColumnCount = -1;

    public Vector2 CellSize = Vector2.zero;
    public Vector2 OffSet = Vector2.zero;
    private Vector2 InitPos = Vector2.zero;


    private List<int> _Choosed;
    private List<MultiChoose> Heads = new List<MultiChoose>();
    
    void Start()
    {
        if (Heads.Count < 1)
        {
            Init();
        }
    }

    public void Init()
    {
        TabHead.gameObject.SetActiveEx(false);
        Vector3 p = TabHead.transform.localPosition;
        InitPos = new Vector2(p.x + OffSet.x, p.y + OffSet.y);
        // A zero CellSize means the template is measured: its width becomes the column step, and
        // its height becomes the row step only when wrapping into columns, so a single row gets no
        // vertical step.
        if (CellSize.x == 0 && CellSize.y == 0)
        {
            Vector2 s = TabHead.Rect().sizeDelta;
            CellSize = new Vector2(s.x, 0);
            if (ColumnCount > 0)
            {
                CellSize.y = s.y;
            }
        }
        // An existing list is kept, for example one set by SetChooseState before the heads were
        // built, so that choice is shown on the new heads.
        if (_Choosed == null)
        {
            _Choosed = new List<int>(HeadTexts.Length);
        }
        CreateHeads();
    }

    public void SetTabText(string content)
    {
        TabText.text = content;
    }

    //创建选择项
    private void CreateHeads()
    {
        GameObject go = TabHead.gameObject;
        for (int i = 0, cnt = HeadTexts.Length; i < cnt; i++)
        {
            string headstr = HeadTexts[i];
            GameObject GO = GameObject.Instantiate(go, transform);
            MultiChoose tabhead = GO.GetComponent<MultiChoose>();
            tabhead.gameObject.SetActiveEx(true);
            tabhead.SetInfo(headstr,i);
            tabhead.Header = this;
            Heads.Add(tabhead);
            tabhead.transform.localPosition = GetPos(i);
            tabhead.SetSelect(_Choosed.Contains(i));
        }
    }

    private Vector3 GetPos(int index)
    {
        int row = -1;
        int column = -1;
        if (ColumnCount < 0)
        {
            row = 0;
            column = index;
        }
        else
        {
            // Example: ColumnCount 3 and index 4 give row 1, column 1, so x = InitPos.x +
            // CellSize.x and y = InitPos.y + CellSize.y.
            row = index / ColumnCount;
            column = index % ColumnCount;
        }
        return new Vector3(CellSize.x * column + InitPos.x, InitPos.y + CellSize.y * row, 0);
    }


    public void OnClick(int index)
    {
        if (FirstSetAll)
        {
            if (index == 0)
            {
                ResetAll();
            }
            else
            {
                if (_Choosed.Contains(index))
                {
                    _Choosed.Remove(index);
                    Heads[index].SetSelect(false);
                    // Dropping any option also drops the select-all item 0.
                    if (FirstState)
                    {
                        _Choosed.Remove(0);
                        FirstState = false;
                        Heads[0].SetSelect(false);
                    }
                }
                else
                {
                    _Choosed.Add(index);
                    Heads[index].SetSelect(true);
                    if (!FirstState)
                    {
                        // All items except 0 are now chosen. For example, with 4 heads, choosing
                        // 1, 2 and 3 makes Count 3 == 4 - 1, so 0 is added and shown selected too.
                        if (_Choosed.Count == Heads.Count - 1)
                        {
                            _Choosed.Add(0);
                            FirstState = true;
                            Heads[0].SetSelect(true);
                        }
                    }
                }
            }
        }
        else
        {
            if (_Choosed.Contains(index))
            {
                _Choosed.Remove(index);
                Heads[index].SetSelect(false);
            }
            else
            {
                _Choosed.Add(index);
                Heads[index].SetSelect(true);
            }
        }
        if (Choosed != null)
        {
            // Listeners get the internal list itself, so any changes they make alter this
            // chooser's state.
            Choosed.Invoke(_Choosed);
        }
    }

    public void ResetAll()
    {
        if (Heads.Count < 1)
        {
            Init();
        }
        // Switches between all chosen, where every index including 0 is listed, and none chosen.
        FirstState = !FirstState;
        _Choosed.Clear();
        for (int i = 0, cnt = Heads.Count; i < cnt; i++)
        {
            Heads[i].SetSelect(FirstState);
            //首项绑定全选，设置选择列表，用于外部判断
            if (FirstState)
            {
                _Choosed.Add(i);
            }
        }
    }

    public void SetChooseState(string[] texts, List<int> currentChoose)
    {
        HeadTexts = texts;
        // The caller's list is adopted, not copied, so later clicks edit it in place.
        _Choosed = currentChoose;
        FirstState = false;
        // Only heads that already exist get new texts; extra texts or extra heads are left as they
        // are.
        for (int i = 0, cnt = Mathf.Min(Heads.Count, texts.Length); i < cnt; i++)
        {
            Heads[i].SetInfo(texts[i], i);
            Heads[i].SetSelect(_Choosed.Contains(i));
        }
        // An empty list or one holding 0 means all. FirstState was just cleared, so ResetAll turns
        // everything on.
        if (currentChoose.Count < 1 || currentChoose.Contains(0))
        {
            ResetAll();
        }
    }
    
}

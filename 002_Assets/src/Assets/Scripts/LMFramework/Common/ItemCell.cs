/*
 * A table cell whose OnClick raises a serializable event with its own GameObject and cell Index,
 * so listeners know which row fired.
 */
using UnityEngine;
using UnityEngine.Events;

public class ItemCell : TableViewCell
{
    [System.Serializable]
    public class ItemOnClickEvent : UnityEvent<GameObject, int> { }

    public ItemOnClickEvent OnClickItem = new ItemOnClickEvent();

    public void OnClick() { OnClickItem.Invoke(gameObject, Index); }
}

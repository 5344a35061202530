/*
 * Table cell exposing a frame, icon and count for one result entry.
 */
using UnityEngine;

public class QuestResultItem : TableViewCell
{
    public UIImage Frame;
    public UIImage Icon;
    public UIText Count;
}

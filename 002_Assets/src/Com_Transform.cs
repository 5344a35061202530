/*
 * Stores a unit's slot index, its current and entry positions, and its parent.
 */
using UnityEngine;

/// <summary>
/// 单位的站位
/// </summary>
public class Com_Transform
{
    public int posIndex;
    public Vector3 position;
    public Vector3 entryPos;
    public Transform parent;
}

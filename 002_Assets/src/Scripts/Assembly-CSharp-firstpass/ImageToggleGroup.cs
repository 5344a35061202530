/*
 * Keeps one selected index and shows only the matching object in Selects. An index outside the
 * array hides all of them.
 */
using UnityEngine;

/// <summary>
/// 图片单选组：当前选中的一项显示选中图
/// </summary>
public class ImageToggleGroup : MonoBehaviour
{
    public GameObject[] Selects;
    public int State { get; private set; }

    public void ChangeState(int index)
    {
        State = index;
        for (int i = 0; i < Selects.Length; i++)
        {
            Selects[i].SetActiveEx(i == index);
        }
    }
}

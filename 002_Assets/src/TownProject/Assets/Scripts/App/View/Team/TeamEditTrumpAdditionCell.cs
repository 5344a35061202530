/*
 * Fills one cell with either an element icon or the "all elements" label, followed by one text for
 * each attribute bonus.
 */
using UnityEngine;

/// <summary>
/// 卡牌附加属性：一个元素及其各项属性加成
/// </summary>
public class TeamEditTrumpAdditionCell : TableViewCell
{
    public UIImage Element;
    public UIText AllElement;//对全部元素生效
    public UIText[] Attributes;

    public void SetData(TrumpElementAdditionInfo info)
    {
        // An Element of -999 marks a bonus that applies to every element.
        bool all = info.Element == -999;
        Element.gameObject.SetActiveEx(!all);
        AllElement.gameObject.SetActiveEx(all);
        if (!all)
        {
            Element.spriteInfo = info.GetElementIcon();
        }
        // The info is sorted before its attributes are read, so labels follow the sorted order.
        info.Sort();
        int count = info.TrumpAttributes == null ? 0 : info.TrumpAttributes.Count;
        // Extra labels are hidden: with 5 labels and 3 attributes, labels 0-2 show and 3-4 hide;
        // attributes beyond the label count are not shown.
        for (int i = 0; i < Attributes.Length; i++)
        {
            Attributes[i].gameObject.SetActiveEx(i < count);
            if (i < count)
            {
                var attribute = info.TrumpAttributes[i];
                // Shows as the translated name, "+", then the value.
                Attributes[i].text = TextConfig.Tr(attribute.TextID) + "+" + attribute.AdditionValue;
            }
        }
    }
}

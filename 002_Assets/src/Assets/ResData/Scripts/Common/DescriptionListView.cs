/*
 * Dialog that shows a title and description, and grows its background and text box to fit the
 * text.
 */
using UnityEngine;
  
public class DescriptionListView : ViewController
{
    private float BGHeight = 140;

    public RectTransform Par;
    public RectTransform TextTrans;
    public UIText Title;
    public UIText DesText;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public void SetDescription(string title, string des)
    {
        Title.text = title;
        DesText.text = des;
        var size = Par.sizeDelta;
        // The height is read after the text is assigned. For example, a preferred height of 100
        // gives a text box of 111 and a background of 140 + 111 = 251.
        var h = DesText.preferredHeight+11;
        size.y = BGHeight + h;
        Par.sizeDelta = size;

        var size2 = TextTrans.sizeDelta;
        size2.y = h;
        TextTrans.sizeDelta = size2;
    }
}

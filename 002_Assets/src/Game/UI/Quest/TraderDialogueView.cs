/// <summary>
/// 神秘商人的对话, 点击显示下一句, 说完关闭
/// </summary>
public class TraderDialogueView : ViewController
{
    public enum DialogueType
    {
        ComeOut,
    }

    public UIText DialogueText;
    public int[] ComeOutTextIds;

    private int[] _textIds;
    private int _index;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    /// <summary>
    /// Starts again at the first text of the chosen list. If that list is null or empty, nothing is
    /// shown.
    /// </summary>
    public void SetTexts(DialogueType type)
    {
        switch (type)
        {
            case DialogueType.ComeOut:
                _textIds = ComeOutTextIds;
                break;
        }
        _index = 0;
        ShowText();
    }

    private void ShowText()
    {
        if (_textIds != null && _index < _textIds.Length)
        {
            DialogueText.text = TextConfig.Tr(_textIds[_index]);
        }
    }

    public void OnClickNext()
    {
        // Each click moves on one text. A click on the last text, or when there are no texts,
        // closes the view through OnCloseClick.
        _index++;
        if (_textIds == null || _index >= _textIds.Length)
        {
            OnCloseClick();
            return;
        }
        ShowText();
    }
}

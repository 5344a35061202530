/*
 * Adds a typed config to the book panel: SetBookConfig clears the texts, then stores it.
 */
using UnityEngine.UI;
using UnityEngine;

public class SubBookIntroduceInfoView<T2> : SubBookInfoView where T2 : ConfigModel<T2>
{
    protected T2 mBookConfig;

    public virtual void SetBookConfig(T2 config)
    {
        SetDefault();
        mBookConfig = config;
    }

    /// <summary>
    /// Font size by length: under 7 chars gives 24, 7–8 chars gives 22 and over 8 chars gives 20.
    /// </summary>
    protected void SetNameText(string data)
    {
        VELDEBEXNameText.SetText(data);
        var str = VELDEBEXNameText.text;
        VELDEBEXNameText.fontSize = str.Length < 7 ? 24 : (str.Length > 8 ? 20 : 22);
    }
}

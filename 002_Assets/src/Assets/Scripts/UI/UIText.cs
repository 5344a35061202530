/*
 * Text component whose setter runs every non-empty string through LocalizationMgr.I.GetLanguage,
 * while null and empty pass unchanged. The SetText overloads all go through that setter, so a
 * formatted string is translated once as a format and again as a whole.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏用的文本组件: 设置的文字先经过多语言转换 ("#$key$#")
/// </summary>
[AddComponentMenu("UI/UIText")]
public class UIText : Text
{
    public override string text
    {
        get
        {
            return base.text;
        }
        set
        {
            base.text = string.IsNullOrEmpty(value) ? value : LocalizationMgr.I.GetLanguage(value);
        }
    }

    public void SetText(string value)
    {
        text = value;
    }

    public void SetText(object value)
    {
        text = value == null ? string.Empty : value.ToString();
    }

    public void SetText(string format, params object[] args)
    {
        text = string.Format(LocalizationMgr.I.GetLanguage(format), args);
    }
}

/*
 * Fills a Text or UIText on the same GameObject with TextConfig's text for TextID, at Start and
 * whenever SetTextID is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class VELDEBEXLocalizationText : MonoBehaviour
{
    public int TextID = 0;
    Text Text;
    UIText VELDEBEXText;
    void Awake()
    {
        Text = GetComponent<Text>();
        VELDEBEXText = GetComponent<UIText>();
    }

    void Start()
    {
        SetText();
    }

    public void SetTextID(int id)
    {
        this.TextID = id;
        SetText();
    }
    protected void SetText()
    {
        // An ID of 0 leaves the existing text unchanged.
        if (TextID == 0)
        {
            return;
        }
        // A Text component takes priority, and UIText is used only when no Text is found.
        if (Text != null)
        {
            this.Text.text = TextConfig.Tr(TextID);
        }
        else if (VELDEBEXText != null)
        {
            this.VELDEBEXText.SetText(TextConfig.Tr(TextID));
        }
    }
}

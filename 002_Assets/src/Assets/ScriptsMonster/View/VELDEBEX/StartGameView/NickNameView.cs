/*
 * Handles nickname entry. SetNickName rejects empty names or names containing masked words with a
 * prompt, and skips the server when AVG.Handlers.IsTest is set by calling __IntoGameSuccess
 * directly. Otherwise it sends the name to the server. __Auth_SetNickname sets the stage guide id
 * and requests game entry. __IntoGameSuccess sets the guide type, advances the AVG parser and
 * closes the view.
 */
using UnityEngine;
using UnityEngine.UI;
using DrariRo.ChannelSDK;

public class NickNameView : ViewController
{
    public InputField NickNameInput;

    public override ViewQueue MyViewQueue { get { return ViewQueue.MasterView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }
    void Start()
    {
        // Assigned in Start, so the filter applies to every character typed after that.
        NickNameInput.onValidateInput = OnValidateInput;
    }

    public void SetNickName()
    {
        var user_name = NickNameInput.text;
        // Each rejection plays a click sound, shows a translated prompt and returns without
        // sending anything.
        if (string.IsNullOrEmpty(user_name))
        {
            AudioPlayer.PlayUIClick("Sound/ui/button001");
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200024));
            return;
        }

        if (MaskWordTool.HaveMaskWord(NickNameInput.text))
        {
            AudioPlayer.PlayUIClick("Sound/ui/button001");
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200001));
            return;
        }

        if (AVG.Handlers.IsTest == true)
        {
            AudioPlayer.PlayUIClick("Sound/ui/button001");
            __IntoGameSuccess();
            return;
        }

        AudioPlayer.PlayUIClick("Sound/ui/button006");
        PlayerRequest.SetNickName(NickNameInput.text);
    }

    public void __Auth_SetNickname()
    {
        UserModel<GuideModel, GuideConfig>.User.StageGuideId = 100000;
        // The callback forwards role data to LanraLor only when a role came back and LanraLor is
        // alive, tagging it with dataType 1 first.
        PlayerRequest.IntoGame((ExtraGameData gameRole) =>
        {
            if (gameRole != null && LanraLor.IsAlive)
            {
                gameRole.dataType = 1;
                LanraLor.Instance.SubmitExtraData(gameRole);
            }
        });
    }

    public void __IntoGameSuccess()
    {
        UserModel<GuideModel, GuideConfig>.User.GuideType = 1;
        AVG.Config.Parser.DoNextTag(0);
        OnCloseClickDelay(0.01f);
    }

    public char OnValidateInput(string text, int charIndex, char addedChar)
    {
        // Returning '\0' makes Unity's InputField drop the character. The callback sees one UTF-16
        // char at a time, so both halves of a surrogate pair, such as an emoji, are rejected.
        if (System.Char.GetUnicodeCategory(addedChar) == System.Globalization.UnicodeCategory.Surrogate)
        {
            return '\0';
        }
        return addedChar;
    }
}

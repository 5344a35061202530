/*
 * Plain alert dialog that shows msg[1] as its body, so msg needs at least two entries. Body
 * alignment depends on text length, and a Confirm alert gets the same callback in both callback
 * slots.
 */
using UnityEngine;

public class AlertView : AbstractAlertView
{
    public override void SetMessage(AlertBtnType type, string[] msg, AlertTrueCallback callback = null, AlertTrueCallback nocallback = null,AlertTrueCallback confirmCallback = null)
    {
        //自动对齐
        if (type == AlertBtnType.Confirm)
        {
            // For Confirm, whichever of callback and confirmCallback is given is copied into the
            // other, so either slot fires the action.
            if (callback == null && confirmCallback!=null)
            {
                callback = confirmCallback;
            }
            if (callback!=null && confirmCallback==null)
            {
                confirmCallback = callback;
            }
        }
        base.SetMessage(type, msg, callback, nocallback, confirmCallback);
        MsgText.gameObject.SetActiveEx(true);
        MsgText.SetText(msg[1]);
        // Text longer than 22 characters is left-aligned: 23 characters give MiddleLeft, 22 give
        // MiddleCenter.
        if (MsgText.text.Length>22)
        {
            MsgText.alignment = TextAnchor.MiddleLeft; ;
        }
        else
        {
            MsgText.alignment = TextAnchor.MiddleCenter; ;
        }
    }

    public void SetMessageAndAlignment(AlertBtnType type, string[] msg, TextAnchor alignment, AlertTrueCallback callback = null, AlertTrueCallback nocallback = null, AlertTrueCallback confirmCallback = null)
    {
        // Unlike SetMessage, this skips callback mirroring and the length rule and uses the
        // caller's alignment.
        base.SetMessage(type, msg, callback, nocallback, confirmCallback);
        MsgText.gameObject.SetActiveEx(true);
        MsgText.SetText(msg[1]);
        MsgText.alignment = alignment;
    }

    public override void SetAlertType(AlertBtnType type, string title = null, bool isShowTitle = true)
    {
        base.SetAlertType(type,title,isShowTitle);
    }

    public void ChangeScene(string sceneName,string[] info)
    {
        // Only confirmCallback is passed; the Confirm mirroring in SetMessage also makes it the ok
        // callback.
        SetMessage(AlertBtnType.Confirm, info, null, null, () => {
            if (sceneName=="UpdateScene")
            {
                // Clears the guide's wait state before switching to the update scene.
                UserModel<GuideModel, GuideConfig>.User.WaitType = GuideModel.Wait.WaitNone;
            }
            NavigateController.SwitchScene(sceneName);
        });
    }
}

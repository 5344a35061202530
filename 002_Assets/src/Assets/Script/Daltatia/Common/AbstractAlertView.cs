/*
 * Shows an alert dialog whose visible buttons and title depend on an AlertBtnType, and stores
 * callbacks that run when the dialog's buttons are clicked. Callers set the button type and
 * callbacks through SetMessage, or through SetCallbacks followed by SetAlertType, before the user
 * clicks. Each click handler calls OnCloseClick first and then runs its stored callback if one is
 * set. Opening plays a short scale pop on AniTrans. The AlertEx extension lets other code invoke
 * an AlertTrueCallback without its own null check.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public static class AlertEx
{
    /// <summary>
    /// Runs the callback only when it is non-null; as an extension method it can be called on an
    /// unset callback variable.
    /// </summary>
    public static void SafeInvoke(this AlertTrueCallback callback)
    {
        if (callback != null)
        {
            callback();
        }
    }
}

public class AbstractAlertView : ViewController
{
    public override ViewQueue MyViewQueue {
        get {
            return ViewQueue.DialogView;
        }
    }
    public override AidViewType MyAidType {
        get {
            return AidViewType.None;
        }
    }

    public VELDEBEXText TitleText;

    public VELDEBEXText MsgText;

    public VELDEBEXText BtnYesText;

    public Button BtnYes;

    public Button BtnNo;

    public Button BtnConfirm;

    public Transform AniTrans;


    /// <summary>
    /// OnClickOk checks this unit for OkOrBuyAndCancel; while it is null, that type behaves like a
    /// plain ok button.
    /// </summary>
    protected CRUnit mCRUnit;
    protected AlertBtnType mBtnType;
    protected AlertTrueCallback mOkClickCallback;
    protected AlertTrueCallback mCanelClickCallback;
    protected AlertTrueCallback mConfirmClickCallback;

    public virtual void SetCallbacks(AlertTrueCallback okCallback = null, AlertTrueCallback canelCallback = null, AlertTrueCallback confirmCallback = null)
    {
        mOkClickCallback = okCallback;
        mCanelClickCallback = canelCallback;
        mConfirmClickCallback = confirmCallback;
    }

    /// <summary>
    /// Only msg[0] is used, as the title, so msg needs at least one element. The callbacks are all
    /// replaced, so leaving an argument null clears any earlier callback.
    /// </summary>
    public virtual void SetMessage(AlertBtnType type, string[] msg, AlertTrueCallback okCallback = null, AlertTrueCallback canelCallback = null, AlertTrueCallback confirmCallback = null) {
        SetCallbacks(okCallback, canelCallback, confirmCallback);
        SetAlertType(type, msg[0]);
    }

    /// <summary>
    /// None hides all three buttons, Confirm shows only BtnConfirm, and the three two-button types
    /// show Yes and No. A null or empty title falls back to a default string for each type. A type
    /// not listed here still sets mBtnType but leaves the buttons as they were.
    /// </summary>
    public virtual void SetAlertType(AlertBtnType type, string title = null, bool isShowTitle = true)
    {
        mBtnType = type;

        switch (type)
        {
            case AlertBtnType.None:
                TitleText.text = string.IsNullOrEmpty(title) ? "#$3e6c7e$#" : title;
                TitleText.gameObject.SetActiveEx(isShowTitle);
                BtnYes.gameObject.SetActiveEx(false);
                BtnNo.gameObject.SetActiveEx(false);
                BtnConfirm.gameObject.SetActiveEx(false);
                break;
            case AlertBtnType.Confirm:
                TitleText.text = string.IsNullOrEmpty(title) ? "#$3e6c7e$#" : title;
                TitleText.gameObject.SetActiveEx(isShowTitle);
                BtnYes.gameObject.SetActiveEx(false);
                BtnNo.gameObject.SetActiveEx(false);
                BtnConfirm.gameObject.SetActiveEx(true);
                break;
            case AlertBtnType.OkAndCancel:
            case AlertBtnType.GoAndCancel:
            case AlertBtnType.OkOrBuyAndCancel:
                TitleText.text = string.IsNullOrEmpty(title) ? "#$d5cee70b$#" : title;
                TitleText.gameObject.SetActiveEx(isShowTitle);
                BtnYes.gameObject.SetActiveEx(true);
                BtnNo.gameObject.SetActiveEx(true);
                BtnConfirm.gameObject.SetActiveEx(false);
                // Only GoAndCancel relabels the yes button; other types leave BtnYesText
                // untouched, so a label set by an earlier GoAndCancel call on the same view
                // remains.
                if (type == AlertBtnType.GoAndCancel)
                {
                    BtnYesText.text = "#$3130cd$#";
                }
                break;
        }
    }

    public void OnClickConfirm()
    {
        // The dialog starts closing before the callback runs, so a callback that opens another
        // dialog does so after this one's close has begun.
        OnCloseClick();
        if (mConfirmClickCallback != null) mConfirmClickCallback();
    }

    public void OnClickCancel()
    {
        OnCloseClick();
        if (mCanelClickCallback != null) mCanelClickCallback();
    }

    public void OnClickOk()
    {
        OnCloseClick();
        // With OkOrBuyAndCancel and a unit lacking at least 1, the ok callback is skipped. Faith
        // types open the recharge store, and other types only close the dialog.
        if(mBtnType == AlertBtnType.OkOrBuyAndCancel && mCRUnit != null  && !mCRUnit.HaveEnough(1))
        {
            switch(mCRUnit.type)
            {
                case CRUnit.Type.faith:
                case CRUnit.Type.faith_free:
                    AlertHelper.OpenRechargeStoreView();
                    break;
            }
        }
        else
        {
            if (mOkClickCallback != null) mOkClickCallback();
        }
    }

    public void OnViewOpenBegan()
    {
        // Scales up to 1.1 over 0.1s and then back to 1 over 0.08s, a pop of about 0.18s.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(delegate () {
            AniTrans.DOScale(Vector3.one, 0.08f);
        });
    }

    public void OnViewOpenEnded()
    {
        
    }

    public void OnViewCloseBegan()
    {

    }

    public void OnViewCloseEnded()
    {
        
    }
}

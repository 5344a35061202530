/*
 * Dialog for inviting helpers to a multi-boss through three invite toggles. SetModel marks the
 * invite types already sent and shows the matching buttons. OnOkClick sends all three toggle
 * states and, on success, stores the sent types back on the model.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultyBossSendView : ViewController
{
    public UIText Id;
    public Toggle[] SelectImgs;
    public UIImage[] Sended;

    MultyBossModel _model;

    bool toggleInit;
	
	public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    public VELDEBEXButton OkBtn;
    public VELDEBEXButton NoBtn;
    public VELDEBEXButton CancelBtn;

    void Start()
    {
        
    }

    public void SetModel(MultyBossModel model)
    {
        _model = model;
        Id.text = model.bossOid;

        // The reset always covers three slots, so SelectImgs and Sended need at least three
        // entries.
        for (int i = 0; i < 3; ++i)
        {
            Sended[i].SetActiveEx(false);
            SelectImgs[i].targetGraphic.transform.GetChild(0).SetActiveEx(true);
            SelectImgs[i].targetGraphic.transform.GetChild(1).SetActiveEx(true);
        }

        // toggleInit stays false while the toggles are set from code, so OnToggleChange plays no
        // sound for those changes.
        toggleInit = false;

        for (int i = 0; i < model.inviteType.Length; ++i)
        {
            // Invite types are 1-based: type 2 marks slot 1, hides both of its child graphics and
            // switches it on.
            var n = model.inviteType[i] - 1;
            Sended[n].SetActiveEx(true);
            SelectImgs[n].targetGraphic.transform.GetChild(0).SetActiveEx(false);
            SelectImgs[n].targetGraphic.transform.GetChild(1).SetActiveEx(false);
            SelectImgs[n].isOn = true;
        }

        toggleInit = true;

        // When all three types have been sent, only Cancel shows; otherwise Ok and No show.
        var hideOther = model.inviteType.Length < 3;

        OkBtn.SetActiveEx(hideOther);
        NoBtn.SetActiveEx(hideOther);
        CancelBtn.SetActiveEx(!hideOther);
    }

    public void OnToggleChange(bool isOn)
    {
        // Ignores changes made during SetModel; after that, switching on and off each play their
        // own click sound.
        if (!toggleInit)
            return;

        if (isOn)
        {
            AudioPlayer.PlayUIClick("Sound/ui/button006");
        }
        else
        {
            AudioPlayer.PlayUIClick("Sound/ui/button012");
        }
    }

    public void OnOkClick()
    {
        var has = false;
        // At least one toggle must be on, or a message is shown and no request is sent.
        foreach (var s in SelectImgs)
        {
            if (s.isOn)
            {
                has = true;
                break;
            }
        }

        if (!has)
        {
            var str = TextConfig.Tr(10200117);

            TextChangedView.AddChangedAndShow(str);
            return;
        }
        
        MultyBossRequest.Invite(_model.bossOid, SelectImgs[0].isOn, SelectImgs[1].isOn, SelectImgs[2].isOn, new Callback(() => {
            // inviteType is rebuilt as 1-based types from every toggle that is on, so slots 0 and
            // 2 give [1, 3].
            var value = new System.Collections.Generic.List<int>(SelectImgs.Length);
            for (int i = 0; i < SelectImgs.Length; ++i)
            {
                if (SelectImgs[i].isOn)
                    value.Add(i + 1);
            }
            _model.inviteType = value.ToArray();

            var str = TextConfig.Tr(10200085);

            TextChangedView.AddChangedAndShow(str);
        }));
    }

    public void __Boss_Invite()
    {
        OnCloseClick();
    }
}

/*
 * Fills one mail row. SetEmail binds the mail's reward to the resource icon and copies the title,
 * body and creation time. It shows the remaining days only for limit-time mails and hides the
 * action button on record mails. GetReward resets the batch reward data, then sends the claim
 * request for this mail's id. OnCreate must run first, because it sets _resIcon.
 */
using UnityEngine;

public class MailIconNew : TableViewCell
{
    public UIText Title;
    public UIText LeftTime;
    public UIText Content;
    public UIText CreateTime;
    public GameObject BtnGo;
    public GameObject ResourceIcon;

    MailModel _model;
    ResourceIcon _resIcon;

    public override void OnCreate()
    {
        base.OnCreate();
        _resIcon = ResourceIcon.GetComponent<ResourceIcon>();
        _resIcon.OnCreate();
    }

    public void SetEmail(MailModel model, MailTagType type)
    {
        _model = model;
        _resIcon.SetCrUnit(model.reward, true, false);
        // The icon carries this cell's table index.
        _resIcon.Index = Index;
        Title.text = _model.title;
        Content.text = _model.content;
        CreateTime.text = GameTimeTool.GetMailTime(_model.create_time);
        if (type == MailTagType.LimitTime)
        {
            LeftTime.enabled = true;
            LeftTime.text = "#$28ecf4$#" + GameTimeTool.GetRestDay(_model.expire_time);
        }
        else
        {
            LeftTime.enabled = false;
        }
        BtnGo.SetActiveEx(MailTagType.Record != type);
    }

    public void GetReward()
    {
        RewardModel.ResetData();
        MailRequest.GetAward(_model.mail_id);
    }
}

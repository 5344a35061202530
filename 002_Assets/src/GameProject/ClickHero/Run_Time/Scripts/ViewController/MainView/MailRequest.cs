/*
 * Sends the mail requests. GetMails sends the tab, start index, page size and filter from
 * MailDataModel, and stores the returned page. Both claim methods first load the rewards, the mail
 * tips and the store changes from the response, then remove mail in the local model, then reload
 * the current page. Only after the reload do they call SendMessage with a name and "__".
 * GetMailInLottery only reloads the page and then sends its message.
 */
using LitJson;

/// <summary>
/// 邮件
/// </summary>
public class MailRequest : Request
{
    static MailDataModel Data
    {
        // The model is looked up from ModelMgr again on every access.
        get { return ModelMgr.GetInstance().GetModel<MailDataModel>(); }
    }

    /// <summary>
    /// 当前页签、筛选条件下的一页邮件
    /// </summary>
    public static void GetMails(Callback callback)
    {
        // The model is captured once, so the response updates the same model that the parameters
        // were read from.
        MailDataModel data = Data;
        PostData pd = new PostData();
        pd["tag"] = data.GetTag().ToString();
        pd["index"] = data.GetBeginIndex().ToString();
        pd["num"] = data.GetPageCount().ToString();
        pd["filter"] = data.GetFilter();
        Post("Mail/GetMail", pd, (JsonData json) =>
        {
            data.UpdateMailList(json);
            // The callback runs only after UpdateMailList has applied the response.
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 领取一封邮件，领取后刷新当前页
    /// </summary>
    public static void GetAward(string mail_id)
    {
        PostData pd = new PostData();
        pd["mail_id"] = mail_id;
        Post("Mail/GetAward", pd, (JsonData json) =>
        {
            RewardModel.LoadResponseData(json);
            RewardModel.ParseMailTips(json);
            StoreRequest.UpdateChanged(json);
            // The local delete runs after the reward data is loaded and before the page is fetched
            // again.
            Data.DeleteOneMail();
            // GetAwardOver is sent only after the refreshed page has been stored.
            GetMails(() => SendMessage("GetAwardOver", "__"));
        });
    }

    /// <summary>
    /// 领取当前页签、筛选条件下的全部邮件
    /// </summary>
    public static void BatchGetAward()
    {
        MailDataModel data = Data;
        PostData pd = new PostData();
        // No index or count is sent, so the claim covers all mail for the current tab and filter,
        // not just one page.
        pd["tag"] = data.GetTag().ToString();
        pd["filter"] = data.GetFilter();
        Post("Mail/BatchGetAward", pd, (JsonData json) =>
        {
            RewardModel.LoadResponseData(json);
            RewardModel.ParseMailTips(json);
            StoreRequest.UpdateChanged(json);
            data.DeleteBatchMail();
            GetMails(() => SendMessage("BatchGetAwardOver", "__"));
        });
    }

    /// <summary>
    /// 从召唤结果去邮箱
    /// </summary>
    public static void GetMailInLottery()
    {
        GetMails(() => SendMessage("GetMailInLottery", "__"));
    }
}

/*
 * Holds the state of one mail tab: the mails of the current page, paging counters, and the
 * selected type and rarity filters. UpdateMailList replaces the page from a server reply,
 * recomputes the page count from total_num and passes that total to the red-dot model for the
 * active tab. GetFilter, GetTag, GetBeginIndex and GetPageCount supply the values for a list
 * request. DeleteOneMail and DeleteBatchMail move the page index after deletions. Initialization
 * resets both filters to the single value 0, which the filter builders treat as everything.
 */
using System.Collections.Generic;
using LitJson;
using System.Text;

//每个页签数据
public class MailDataModel : BaseDataModel
{
    /// <summary>
    /// Holds only the mails of the current page; each UpdateMailList call clears and refills it.
    /// </summary>
    public List<MailModel> _models = new List<MailModel>();

    public MailTagType mailTag;
    public List<int> mailType = new List<int>();//ResType类型
    //0-全部,1-CR点,2-经验点,3-奖励礼包,4-角色,5-装备,6-强化材料,7-材料
    public List<int> mailRarity = new List<int>();//稀有度
    public int CommonMailCount;
    public int LimitMailCount;

    /// <summary>
    /// Shared by GetFilter and its two helpers, which append into it in turn, so the helpers only
    /// produce a valid string when called through GetFilter.
    /// </summary>
    private StringBuilder Builder = new StringBuilder(9);

    public int PageMax = 1;
    public int PageIndex;
    public int total_num;
    public const int PageCount = 10;

    public MailDataModel()
    {

    }

    internal override void Initialization()
    {
        mailTag = MailTagType.Common;
        mailType.Clear();
        mailType.Add(0);
        mailRarity.Clear();
        mailRarity.Add(0);
        PageIndex = 0;
        PageMax = 1;
        total_num = 0;
    }

    public void UpdateMailList(JsonData data)
    {
        _models.Clear();
        JsonData models = data["mail"];
        models.SetJsonType(JsonType.Array);
        IList<JsonData> cache = models.ToArray();
        for (int i = 0, cnt = cache.Count; i < cnt; i++)
        {
            MailModel model = new MailModel();
            model.Update(cache[i]);
            _models.Add(model);
        }
        total_num = data["total_num"].ToInt();
        // Ceiling division. With total_num 25, 25/10 gives 2 and 2*10 < 25 raises it to 3. A total
        // of 0 gives 0, and the clamp below lifts it to 1, so there is at least one page.
        PageMax = total_num / PageCount;
        if (PageMax * PageCount < total_num)
        {
            PageMax++;
        }
        if (PageMax < 1)
        {
            PageMax = 1;
        }

        //设置红点数字
        if (mailTag == MailTagType.Common)
        {
            // The total, not the page size, goes to the red-dot model, and the counter that
            // receives it depends on the tab active when the reply arrives.
            ModelMgr.GetInstance().GetModel<RedDotDataModel>().SetMailInfinite(total_num);
        }
        else if (mailTag == MailTagType.LimitTime)
        {
            ModelMgr.GetInstance().GetModel<RedDotDataModel>().SetMailExpire(total_num);
        }
    }

    public int GetTag()
    {
        // Returns the enum's numeric value plus one.
        return (int)mailTag + 1;
    }

    /// <summary>
    /// Produces a list of two lists; for example, types [2,5] with rarity [0] give "[[2,5],[0]]".
    /// The shared builder is emptied first so repeated calls don't accumulate text.
    /// </summary>
    public string GetFilter()
    {
        int index = 0;
        index = Builder.Length;
        if (index > 0)
        {
            Builder.Remove(0, index);
        }
        Builder.Append('[');
        SetResTypes();
        Builder.Append(',');
        SetRarities();
        Builder.Append(']');
        return Builder.ToString();
    }

    /// <summary>
    /// 选择的类型
    /// </summary>
    private void SetResTypes()
    {
        Builder.Append('[');
        // A 0 anywhere in the selection collapses the list to just 0, so [3,0] is sent as [0].
        if (mailType.Contains(0))
        {
            Builder.Append(0);
        }
        else
        {
            // A comma follows every element except the last, so [4,6,7] is written as "4,6,7".
            for (int i = mailType.Count, j = 0; j < i; j++)
            {
                Builder.Append(mailType[j]);
                if (j < i - 1)
                {
                    Builder.Append(',');
                }
            }
        }
        Builder.Append(']');
    }

    /// <summary>
    /// 选择的稀有度
    /// </summary>
    private void SetRarities()
    {
        Builder.Append('[');
        // Same rule as for types: a 0 in the rarity selection sends only 0.
        if (mailRarity.Contains(0))
        {
            Builder.Append(0);
        }
        else
        {
            for (int i = mailRarity.Count, j = 0; j < i; j++)
            {
                Builder.Append(mailRarity[j]);
                if (j < i - 1)
                {
                    Builder.Append(',');
                }
            }
        }
        Builder.Append(']');
    }

    /// <summary>
    /// 邮件当前页Index
    /// </summary>
    /// <returns></returns>
    public int GetBeginIndex()
    {
        // Offset of the first mail on the current page; page index 2 gives 20.
        return PageCount * PageIndex;
    }

    /// <summary>
    /// 一页邮件个数
    /// </summary>
    public int GetPageCount()
    {
        return PageCount;
    }

    /// <summary>
    /// 删除一条时候，邮件id整理
    /// </summary>
    public void DeleteOneMail()
    {
        // Steps back a page when the deletion emptied the current page. With 11 mails on index 1,
        // deleting leaves 10, and 1*10 == 10, so PageIndex becomes 0. The clamps keep both values
        // from going below 0.
        total_num--;
        if (total_num < 0)
            total_num = 0;

        if (PageIndex * PageCount == total_num)
            PageIndex--;

        if (PageIndex < 0)
            PageIndex = 0;
    }

    /// <summary>
    /// 批量删除，服务端计算跳页数
    /// </summary>
    public void DeleteBatchMail()
    {
        // Returns to the first page; total_num stays as it is until the next UpdateMailList.
        PageIndex = 0;
    }
}

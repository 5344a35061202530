/*
 * Fills one mail's fields from its server JSON entry, converting the single reward object into a
 * CRUnit.
 */
using LitJson;

//邮件单条数据
public class MailModel
{
    public string mail_id;
    public string title;
    public string content;
    public CRUnit reward;
    public int create_time;
    public int expire_time;

    public MailModel()
    {

    }

    public void Update(JsonData data)
    {
        mail_id = data["mail_id"].ToString();
        title = data["title"].ToString();
        content = data["content"].ToString();
        create_time = data["create_time"].ToInt();
        // expire_time arrives as a duration and is stored as an absolute time; a create time of
        // 1000 with 3600 gives 4600.
        expire_time = create_time + data["expire_time"].ToInt();

        JsonData rwd = data["reward"];
        reward = new CRUnit();
        // Enum.Parse matches the text against CRUnit.Type names or numbers and throws if nothing
        // matches.
        reward.type = (CRUnit.Type)System.Enum.Parse(typeof(CRUnit.Type), rwd["type"].ToString());
        reward.num = rwd["num"].ToInt();
        reward.id = rwd["id"].ToInt();

    }
}

/// <summary>
/// One mail template row: id, title, description and day count.
/// </summary>
public class MailConfig : ConfigModel<MailConfig>
{
    public int id;
    public string title;
    public string des;
    public int day;
}

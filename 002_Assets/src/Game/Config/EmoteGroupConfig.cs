/// <summary>
/// Holds one emote-pack row: id, name, unlock condition and cost, with an empty load hook.
/// </summary>
public class EmoteGroupConfig : ConfigModel<EmoteGroupConfig>
{
    public int id;
    public string item_name; //表情束名称
    public Condition EmoteCondition; //表情束条件ID 组ID
    public Cost EmoteCost;      //表情道具ID

    //加载完毕
    public override void OnCheckLoadEnded()
    {

    }
}

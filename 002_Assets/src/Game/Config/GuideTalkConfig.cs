/// <summary>
/// 引导对话
/// </summary>
public class GuideTalkConfig : ConfigModel<GuideTalkConfig>
{
    /// <summary>
    /// Defines no methods; rows are read through inherited members such as Get, as the other
    /// configs here do.
    /// </summary>
    public int talk_id;
    public int pre_talk_id;
    public int role_id;
    public int left_right;
    public int type;
    public int stop_time;
    public int click;
    public string dialogue;
    public string voice_file;
}

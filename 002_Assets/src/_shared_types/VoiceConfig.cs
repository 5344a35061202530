/// <summary>
///	 配置 ClassName: VoiceConfig
/// </summary>
public partial class VoiceConfig : ConfigModel<VoiceConfig>
{
    /// <summary>
    /// ID
    /// </summary>
    public int id;

    /// <summary>
    /// 备注名
    /// </summary>
    public string remark;

    /// <summary>
    /// 语音1
    /// </summary>
    public string voice1;

    /// <summary>
    /// 描述1
    /// </summary>
    public string des1;

    /// <summary>
    /// 语音2
    /// </summary>
    public string voice2;

    /// <summary>
    /// 描述2
    /// </summary>
    public string des2;


    public static void Reset()
    {
        Utils.Log("===========Reset===========");

    }
};

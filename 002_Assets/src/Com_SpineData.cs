/// <summary>
/// 单位的显示（spine 路径与场景中的单位）
/// </summary>
public class Com_SpineData
{
    public string path;
    public string skin;
    public BattleUnit Unit;
    public TrumpUnit TrumpUnit;
}

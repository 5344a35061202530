/// <summary>
/// 心情值
/// </summary>
public class Com_Mode
{
    public int mode;
}

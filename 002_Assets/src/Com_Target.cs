/// <summary>
/// 攻击目标组件
/// </summary>
public class Com_Target
{
}

/// <summary>
/// 当前小镇是自己的还是好友的
/// </summary>
public enum VELDEBEXTownType
{
    Self = 0,
    Friend = 1,
}

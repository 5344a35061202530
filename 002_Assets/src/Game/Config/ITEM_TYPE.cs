/// <summary>
/// 道具类型，值为道具表的 item_type
/// </summary>
public enum ITEM_TYPE
{
    CHIP = 13,      //蓄力芯片
}

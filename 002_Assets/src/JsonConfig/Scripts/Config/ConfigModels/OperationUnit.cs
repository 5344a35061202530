using System;

/// <summary>
/// 属性运算的一项：属性名和数值
/// </summary>
[Serializable]
public class OperationUnit
{
    public BuffType name;
    public int value;
}

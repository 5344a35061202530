public class ConstConfig
{
    /// <summary>
    /// 概率配置中的概率比例值，决定了概率配置中给出的概率基数
    /// 例如1000，代表概率配置为1.0表示100%的概率
    /// </summary>
    public static int Ratio = 1000;

    /// <summary>
    /// 灵数转经验的换算比例
    /// </summary>
    public static int SoulToExpRatio = 100;
}

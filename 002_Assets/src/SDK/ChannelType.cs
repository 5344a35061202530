/*
 * Channel ids as returned by the SDK's GetChannelID. Unknown is 0, and the rest count up from 1 to
 * 14 without gaps.
 */
namespace DrariRo.ChannelSDK {
    /// <summary>
    /// 渠道 (SDK 返回的渠道号)
    /// </summary>
    public enum ChannelType {
        Unknown = 0,
        G2144 = 1,
        Bilibili = 2,
        Vivo = 3,
        Oppo = 4,
        HuaWei = 5,
        Gionee = 6,
        Lenovo = 7,
        Coolpad = 8,
        Flyme = 9,
        NineGame = 10,
        YSDK = 11,
        Dev360 = 12,
        Baidu = 13,
        DevMi = 14,
    }
}

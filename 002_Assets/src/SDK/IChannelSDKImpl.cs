/*
 * The contract a channel implementation fulfills. LanraLor forwards its public calls to it, and
 * SetListener receives the GameObject name and the callback method name that results are sent to.
 */
namespace DrariRo.ChannelSDK {
    /// <summary>
    /// 渠道SDK功能接口
    /// </summary>
    public interface IChannelSDKImpl {
        void SetListener(string gameObject, string callback);
        void InitSDK(string mParams);
        int GetChannelID();
        void Login(string mParams);
        void Logout();
        void SwitchAccount();
        void SubmitExtraData(ExtraGameData extraGameData);
        void Pay(string mParams);
        void Exit();
        bool IsFuncSupported(string methodName);
    }
}

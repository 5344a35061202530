/*
 * Singleton entry point for the channel SDK. Initialization creates the implementation and reuses
 * or adds a LanraLorListener on the same GameObject. It then registers handlers for the login,
 * pay, account-invalid and exit callbacks and tells the implementation to send results to this
 * GameObject's _Callback method. Every public method forwards straight to mImpl, which the Impl
 * property lets other code replace.
 */
using UnityEngine;

namespace DrariRo.ChannelSDK {
    /// <summary>
    /// 渠道SDK入口: 调用转给渠道实现, 渠道回调经 LanraLorListener 分发.
    /// 非渠道包 (IsChannelBuild 为 false) 时不登录, 不支付.
    /// </summary>
    public class LanraLor : MonoSingleton<LanraLor> {
        public static bool IsChannelBuild = false;

        private IChannelSDKImpl mImpl;
        private LanraLorListener mListener;

        public IChannelSDKImpl Impl {
            get { return mImpl; }
            // Replacing mImpl after Initialization does not repeat SetListener for the new
            // implementation.
            set { mImpl = value; }
        }

        public LanraLorListener Listener {
            get { return mListener; }
        }

        protected override void Initialization() {
            mImpl = new LanraLorImpl();
            // Reuses a listener already on the object, so a second one is not added.
            mListener = gameObject.GetComponent<LanraLorListener>();
            if (mListener == null) {
                mListener = gameObject.AddComponent<LanraLorListener>();
            }
            mListener.AddListener(FuncConstants.Func_Login, LanraLorHelper.onLoginHandler);
            mListener.AddListener(FuncConstants.Func_Pay, LanraLorHelper.onPayHandler);
            mListener.AddListener(FuncConstants.Func_AccountInvalid, LanraLorHelper.onAccountInvalidHandler);
            mListener.AddListener(FuncConstants.Func_Exit, LanraLorHelper.onExitHandler);
            // Passes this object's name so callbacks reach the GameObject that hosts the listener.
            mImpl.SetListener(gameObject.name, "_Callback");
        }

        public int GetChannelID() {
            return mImpl.GetChannelID();
        }

        public void Login(string mParams) {
            mImpl.Login(mParams);
        }

        public void Logout() {
            mImpl.Logout();
        }

        public void SwitchAccount() {
            mImpl.SwitchAccount();
        }

        public void SubmitExtraData(ExtraGameData extraGameData) {
            mImpl.SubmitExtraData(extraGameData);
        }

        public void Pay(string mParams) {
            mImpl.Pay(mParams);
        }

        public void Exit() {
            mImpl.Exit();
        }

        public bool IsFuncSupported(string methodName) {
            return mImpl.IsFuncSupported(methodName);
        }
    }
}

/*
 * Forwards each channel SDK action (listener setup, init, login, logout, account switch, data
 * submission, payment, exit) to CallPlugin or CallPluginR under a name from FuncConstants, passing
 * its arguments through. The base CallPlugin and CallPluginR do nothing themselves, so a subclass
 * overriding them decides what actually happens.
 */
using UnityEngine;

namespace DrariRo.ChannelSDK {
    /// <summary>
    /// 渠道SDK功能函数接口定义
    /// </summary>
    public class LanraLorImpl:IChannelSDKImpl {
		
        public virtual void SetListener(string gameObject,string callback){
            CallPlugin(FuncConstants.Func_SetListener, gameObject, callback);
        }

        public virtual void InitSDK(string mParams){
			CallPlugin(FuncConstants.Func_InitSDK, mParams);
        }

		/// <summary>
		/// Without an override of CallPluginR this yields default(int), which is 0.
		/// </summary>
		public virtual int GetChannelID(){
			return CallPluginR<int>(FuncConstants.Func_GetChannel);
        }
			
		public virtual void Login(string mParams) {
            CallPlugin (FuncConstants.Func_Login, mParams);
        }

		public virtual void Logout(){
			CallPlugin (FuncConstants.Func_Logout);
		}

        public virtual void SwitchAccount() {
            CallPlugin(FuncConstants.Func_SwitchAccount);
        }

        //上传游戏相关数据
        public virtual void SubmitExtraData(ExtraGameData extraGameData){
            // The data object is turned into one JSON string with JsonUtility, so the plugin
            // receives a single string argument.
            CallPlugin(FuncConstants.Func_SubmitExtraData, JsonUtility.ToJson(extraGameData));
        }
			
		public virtual void Pay(string mParams){
            CallPlugin(FuncConstants.Func_Pay, mParams);
        }
			
		public virtual void Exit() {
            CallPlugin(FuncConstants.Func_Exit);
        }
			
		/// <summary>
		/// Returns false unless a subclass overrides CallPluginR, since the base version returns
		/// default(bool).
		/// </summary>
		public virtual bool IsFuncSupported(string methodName) {
            return CallPluginR<bool>(FuncConstants.Func_IsFuncSupported, methodName);
        }

        /// <summary>
        /// Every void forwarding method above ends here, and this body is empty, so those calls
        /// have no effect unless a subclass overrides it.
        /// </summary>
        public virtual void CallPlugin(string methodName, params object[] args) {
        }

        public virtual T CallPluginR<T>(string methodName, params object[] args) {
            return default(T);
        }

		public virtual void RunPublicFunction(string methodName, string mParams){
			
		}
		/// <summary>
		/// The base version returns an empty string whatever the arguments.
		/// </summary>
		public virtual string GetPublicFunction(string methodName, string mParams){
			return string.Empty;
		}
    }
}

/*
 * Static glue between the game's login, payment and account-switch screens and the channel SDK
 * facade LanraLor. Each path branches the same way: builds that are not channel builds use the
 * plain LoginInputView, Windows channel builds use the 2144 PC web flow (Login2144View and an HTTP
 * product API), and other channel builds call the native SDK. The on*Handler methods match the
 * listener's (RespState, ChannelType, Hashtable) delegate and take SDK results. A successful login
 * saves uid and token in Request's static fields, then fetches a request ID, then performs the
 * game-server SDK login.
 */
using UnityEngine;
using System.Collections;
using DrariRo.ChannelSDK;

public class LanraLorHelper {

    /// <summary>
    /// Set only by HandleLoginLogic, from the SDK's integer channel ID converted to the enum.
    /// </summary>
    protected static ChannelType channel;

    /// <summary>
    /// The uid and token are stored on Request first because the deferred callback reads them back
    /// from there, not from these parameters.
    /// </summary>
    public static void SDKLoginReq(string uid ,string token)
    {
        Request.SDK_UID = uid;
        Request.SDK_Token = token;
        SignRequest.GetRequestID(() => {
            LoginRequest.SDKLogin(Request.SDK, Request.SDK_UID, Request.SDK_Token);
        });
    }

    /// <summary>
    /// After the alert is confirmed, returns to LoginScene. On non-Windows channel builds the
    /// scene-switch callback also starts the SDK account switch, so the player signs in again.
    /// </summary>
    internal static void onAccountInvalidHandler(RespState state, ChannelType type, Hashtable data)  {
        AlertHelper.Open("#$13f52af1$#", () => {
            if (IsChannelBuild) {
                if (Application.platform == RuntimePlatform.WindowsPlayer) {
                    NavigateController.SwitchScene<LoginScene>(false);
                } else {
                    NavigateController.SwitchScene<LoginScene>(false, () => {
                        LanraLor.Instance.SwitchAccount();
                    });
                }
            } else {
                NavigateController.SwitchScene<LoginScene>();
            }
        });
    }

    internal static void onExitHandler(RespState state, ChannelType type, Hashtable data)  {
        Application.Quit();
    }

    /// <summary>
    /// Unknown and unlisted channels take the default path. The listed ones share the 2144 path,
    /// for example Vivo on Android ends in the native Login(null).
    /// </summary>
    public static void HandleLoginLogic() {
        if (IsChannelBuild) {
            channel = LanraLor.Instance.GetChannelID().ToEnum<ChannelType>();
            switch (channel) {
                case ChannelType.Unknown:
                    HandleDefaultLoginLogic();
                    break;
                case ChannelType.G2144:
                case ChannelType.Bilibili:

                case ChannelType.Vivo:
                case ChannelType.Oppo:
                case ChannelType.HuaWei:
                case ChannelType.Gionee:
                case ChannelType.Lenovo:
                case ChannelType.Coolpad:
                case ChannelType.Flyme:
                case ChannelType.NineGame:
                case ChannelType.YSDK:
                case ChannelType.Dev360:
                case ChannelType.Baidu:
                case ChannelType.DevMi:
                    Handle2144LoginLogic();
                    break;
                default:
                    HandleDefaultLoginLogic();
                    break;
            }
        } else {
            ViewController.Navigation.OpenViewAsync<LoginInputView>();
        }
    }

    /// <summary>
    /// On a Windows channel build this still opens the 2144 PC login view. Everywhere else it falls
    /// back to manual input.
    /// </summary>
    protected static void HandleDefaultLoginLogic() {
        if (IsChannelBuild && Application.platform == RuntimePlatform.WindowsPlayer) {
            ViewController.Navigation.OpenViewAsync<Login2144View>();
        } else {
            ViewController.Navigation.OpenViewAsync<LoginInputView>();
        }
    }

    protected static void Handle2144LoginLogic() {
        if (Application.platform == RuntimePlatform.WindowsPlayer) {
            ViewController.Navigation.OpenViewAsync<Login2144View>();
		} 
        else {
            // Sends no parameters. The outcome comes back through the listener callback rather
            // than a return value.
            LanraLor.Instance.Login(null);
        }
    }

    /// <summary>
    /// Non-channel builds only show a message. Otherwise the game server creates an order first,
    /// and its order_id then drives either the Windows web payment or the native SDK payment.
    /// </summary>
    public static void HandlePayLogic(RechargeCommodityDataVo mRechargeData) {
        if (!IsChannelBuild) {
            TextChangedView.AddChangedAndShow("#$8eba1af2$#");
            return;
        }
        MysteryShopRequest.GenerateOrder(mRechargeData.recharge_id, json => {
            if (json != null) {
                string order_id = json["order_id"].ToString();
                // For example, order "A1", server "s1" and channel "c1" give "A1;s1;c1".
                string extrasParams = string.Format("{0};{1};{2}", order_id, Request.Server, Request.Channel);
                if (Application.platform == RuntimePlatform.WindowsPlayer) {
                    // The global parameters are initialised before they are read and filled with
                    // this purchase's fields.
                    G2144PCSDKAPI.InitSDKGlobalParas();
                    SDKPostData param = G2144PCSDKAPI.SDKGlobalParas;
                    param.TryAdd("user_id", Request.SDK_UID);
                    param.TryAdd("user_token", Request.SDK_Token);
                    param.TryAdd("product_id", mRechargeData.recharge_id);
                    param.TryAdd("role_id", PlayerModel.uid_code);
                    param.TryAdd("role_name", PlayerModel.nickname);
                    param.TryAdd("server_id", Request.Server);
                    // The server name field is filled with the same server identifier as
                    // server_id.
                    param.TryAdd("server_name", Request.Server);
                    param.TryAdd ("pass_param",extrasParams);
                    HttpWebRequestWrapper.Post(G2144PCSDKAPIInterface.GenAPIUrl(G2144PCSDKAPIInterface.APIInterfaceType.Product), param.ToFormData())
                        .OnSuccess(resp => {
                            SDKResp<SDKPayResp> data;
                            if (resp.VerifyPayResp(out data)) {
                                // An empty payment URL shows an error and leaves the recharge view
                                // open.
                                if (string.IsNullOrEmpty(data.data.url)) {
                                    TextChangedView.AddChangedAndShow("#$85be94f8$#");
                                    return;
                                }
                                // Opens the payment page in the browser, closes the recharge view
                                // and hands the order to PayProcessor.
                                Application.OpenURL(data.data.url);
                                ViewController.Navigation.CloseView<RechargePurchaseView>();
                                AppBootStrap.Instance.PayProcessor(order_id);
                            }
                        })
                        .OnError(delegate (HttpWebRequestWrapper.EasyHttpResponse resp) {
                             resp.ShowToast();
                        })
                        .Execute ();
                } else {
                    SDKPayParams msg = new SDKPayParams();
                    msg.uid = Request.SDK_UID;
                    msg.token = Request.SDK_Token;

                    msg.cpOrderID = order_id;
                    msg.productID = mRechargeData.recharge_id;
                    msg.productName = mRechargeData.recharge_name;
                    msg.productDesc = mRechargeData.description;
                    msg.total_fee = mRechargeData.recharge_price;
                    msg.quantifier = 1;

                    msg.serverID = Request.Server;
                    msg.roleID = PlayerModel.uid_code;
                    msg.roleName = PlayerModel.nickname;

                    msg.extrasParams = extrasParams;

                    // JsonUtility writes every public field, including those this method leaves
                    // unset.
                    LanraLor.Instance.Pay(JsonUtility.ToJson(msg));
                }
            } else {
                // A null response means order creation failed, so no payment is started.
                TextChangedView.AddChangedAndShow("#$dfc19d1b$#");
            }
        });

    }

    /// <summary>
    /// 在登录场景中，切换账户
    /// </summary>
    public static void SwitchAccountInLoginScene() {
        // Already in the login scene, so no scene switch is made. Non-Windows channel builds first
        // check that the SDK supports switching.
        if (IsChannelBuild) {
            if (Application.platform == RuntimePlatform.WindowsPlayer) {
                ViewController.Navigation.OpenViewAsync<Login2144View>();
                return;
            }
            if (!LanraLor.Instance.IsFuncSupported(FuncConstants.Func_SwitchAccount)) {
                TextChangedView.AddChangedAndShow("#$d89992a0$#");
                return;
            }
            LanraLor.Instance.SwitchAccount();
        } else {
            ViewController.Navigation.OpenViewAsync<LoginInputView>();
        }
    }

    /// <summary>
    /// 当前是在host场景中切换账户
    /// </summary>
    public static void SwitchAccount() {
        // Leaves the host scene first. On non-Windows channel builds the native switch runs in the
        // scene-switch completion callback.
        if (IsChannelBuild) {
            if (Application.platform == RuntimePlatform.WindowsPlayer) {
                NavigateController.SwitchScene<LoginScene>();
                return;
            }
            NavigateController.SwitchScene<LoginScene>(false, () => {
                LanraLor.Instance.SwitchAccount();
            });
        } else {
            NavigateController.SwitchScene<LoginScene>();
        }
    }

    /// <summary>
    /// Switches to LoginScene before looking at the result, so every state (Begin and Cancel too)
    /// lands there.
    /// </summary>
    public static void onLoginHandler(RespState state, ChannelType type, Hashtable data) {
        NavigateController.SwitchScene<LoginScene>();
        Utils.Log(MiniJSON.jsonEncode(data));
        if (state == RespState.Success) {
            Utils.Log("__SDKLoginSuccess:result");
            // A success without uid or token is only logged and ends here, with no game login
            // attempt.
            if (data == null || data["uid"] == null || data["token"] == null) {
                Utils.Log("__SDKLoginSuccess:result");
                return;
            }
            StepApplyMgr.I.Apply(StepApplyPoint.OnLoginHandler);
            SDKLoginReq(data["uid"].ToString(), data["token"].ToString());
		} else if (state == RespState.Fail) {
            // Reads data["msg"] directly, so this branch relies on the SDK sending result data
            // with the failure.
            AlertHelper.Open(string.Format("SDK Login Failed \n{0}", data["msg"]));
		}
    }

    /// <summary>
    /// A success without orderid returns early and leaves the recharge view open. Every other state
    /// ends by closing it.
    /// </summary>
    public static void onPayHandler(RespState state, ChannelType type, Hashtable data) {
        if (state == RespState.Success) {
            if (data == null || data["orderid"] == null) {
                return;
            }
            AppBootStrap.Instance.PayProcessor(data["orderid"].ToString());
        } else if (state == RespState.Fail) {
        } else if (state == RespState.Cancel) {
        }
        ViewController.Navigation.CloseView<RechargePurchaseView>();
    }
    /// <summary>
    /// Delegates to the facade, so every branch in this class follows LanraLor's build flag.
    /// </summary>
    public static bool IsChannelBuild {
        get {
            return LanraLor.IsChannelBuild;
        }
    }

    /// <summary>
    /// Fixed at false.
    /// </summary>
    public static bool IsPC2144ChannelBuild {
        get {
            return false;
        }
    }
}

/*
 * Serializable data carriers and plugin function names for the channel SDK bridge. JsonUtility
 * serializes the public fields of these classes: LanraLorImpl.SubmitExtraData sends an
 * ExtraGameData this way, and LanraLorHelper.HandlePayLogic fills an SDKPayParams and serializes
 * it before calling Pay. The FuncConstants strings are the names handed to CallPlugin and
 * CallPluginR.
 */
namespace DrariRo.ChannelSDK {
	[System.Serializable]
	public class PayExtrasParams {
		public string cpOrderID;
		public string server_type;
		public string channel;// 渠道类型
	}

	[System.Serializable]
	public class SDKPayParams {
		public string uid;// 用户ID
		public string token;// 授权码

		public string channel;// 渠道类型
		// 角色信息
		public string roleID;// 必填-角色ID
		public string roleName;// 必填-角色名称
		public string serverID;// 必填-区服ID
		public string serverName;// 必填-区服名称
		public string zoneID;// 必填-专服ID

		// 产品信息
		public string productID;// 必填-计费点ID
		public string productName;// 必填-计费点名
		public string productDesc;// 必填-计费点描述
		public string productUnit;// 商品单位
		// 交易数据
		public int total_fee;// 仅仅接受元组为单位
		/// <summary>
		/// HandlePayLogic always sets this to 1, so each native payment is a single unit of one
		/// product.
		/// </summary>
		public int quantifier;// 商品个数
		public string cpOrderID;// 必填-CP生成的订单号
		/// <summary>
		/// HandlePayLogic fills this with "orderId;server;channel" joined by semicolons, for
		/// example "A1;s1;c1".
		/// </summary>
		public string extrasParams;// 必填-渠道支付透传数据

		/// <summary>
		/// These fields are serialized with the rest even when left unset, so the JSON carries them
		/// as empty values.
		/// </summary>
		public string  bill_title;
		public string  bill_no;
		public string  return_url;
		public string  notify_url;
		public string  pay_type;
	}

	[System.Serializable]
	public class ExtraGameData{
		/// <summary>
		/// Plain int, so the caller must pass the numeric value of the SDK's data-type constant.
		/// </summary>
		public int dataType;                   // SubmitExtraData.DATA_TYPE_CREATE_ROLE

		public string serverID;                // 必填-游戏区服ID
		public string serverName;              // 游戏区服名
		public string gameRoleID;              // 必填-角色ID
		public string gameRoleName;            // 必填-角色名
		public string gameRoleBalance;         // 必填-角色余额
		public string gameRoleLevel;           // 必填-角色等级
		public string vipLevel;                // VIP等级
		public string partyName;               // 帮派名
		public string roleCreateTime;          // 角色创建时间
		public string gameRoleGender;          // 游戏角色性别
		/// <summary>
		/// The fields from here down are strings, so "pass 0" means the text "0", not a number.
		/// </summary>
		public string gameRolePower;           // 游戏角色战力，没有则传0
		public string partyId;                 // 帮派ID，没有则传0
		public string professionId;            // 职业ID，没有则传0
		public string profession;              // 游戏角色职业，没有则传0
		public string partyRoleId;             // 帮派角色ID，没有则传0
		public string partyRoleName;           // 帮派角色名，没有则传0
		public string friendlist;              // 好友关系列表，没有则传0
	}

	/// <summary>
	/// Each constant is passed as the method name to CallPlugin or CallPluginR. Func_SwitchAccount
	/// is also the name checked with IsFuncSupported before switching accounts.
	/// </summary>
	public class FuncConstants {
		public const string Func_SetListener = "setListener";
		public const string Func_InitSDK = "initSDK";
		public const string Func_GetChannel = "getChannelID";
		public const string Func_Login = "login";
		public const string Func_Logout = "logout";
		public const string Func_AccountInvalid = "accountInvalid";
		public const string Func_SwitchAccount = "switchAccount";
		public const string Func_SubmitExtraData = "submitExtraData";
		public const string Func_Pay = "pay";
		public const string Func_Exit = "exit";
		public const string Func_CallFunc = "callFunc";
		public const string Func_ShowUserCenter = "showUserCenter";
		public const string Func_ShowToolBar = "showToolBar";
		public const string Func_HideToolBar = "hideToolBar";
		public const string Func_IsFuncSupported = "isFuncSupported";
		public const string Func_CallPlugin = "callPlugin";
		public const string Func_CallPluginR = "callPluginR";
	}

	[System.Serializable]
	public class ErrorMsg {
		public string errMsg;
	}

	/// <summary>
	/// Inherits errMsg, so one decoded JSON object can hold either an error or the login identity.
	/// </summary>
	[System.Serializable]
	public class UserInfo : ErrorMsg {
		public string uid;
		public string userName;
		public string token;
	}

	[System.Serializable]
	public class PayResult {
		public string orderId;
		public string cpOrderId;
		public string extraParam;
	}
}

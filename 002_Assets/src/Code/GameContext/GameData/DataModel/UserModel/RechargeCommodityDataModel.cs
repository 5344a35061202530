/// <summary>
/// RechargeCommodityDatas
/// </summary>

using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 充值商城数据储存
/// </summary>
public class RechargeCommodityDataModel : BaseDataModel
{

    /// <summary>
    /// 充值商城标签页设置
    /// </summary>
    public List<TabControlEntry> TabControlEntries = new List<TabControlEntry>();

    /// <summary>
    /// 充值商城标签页字典
    /// </summary>
    public Dictionary<string, List<RechargeCommodityDataVo>> TabRechargeDict = new Dictionary<string, List<RechargeCommodityDataVo>>(); 

    /// <summary>
    /// 充值商城商品信息
    /// </summary>
    public List<RechargeCommodityDataVo> RechargeCommoditys = new List<RechargeCommodityDataVo>();

    /// <summary>
    /// These protected fields are scratch state that ParsePage overwrites on each loop pass. After
    /// a call they still hold the values from the last tab and item it processed.
    /// </summary>
    protected List<RechargeCommodityDataVo> recharges;
    protected RechargeCommodityDataVo recharge;
    protected JsonData tabRechargeData;
    protected JsonData rechargeDatas;
    protected IList<JsonData> rechargeArray;
    protected string tabName;    
    protected CRUnit unit;
    /// <summary>
    /// 解析充值页
    /// </summary>
    /// <param name="jsonData">Json data.</param>
    public void ParsePage(JsonData jsonData)
    {
        // A null payload returns before anything is cleared, so the tabs from an earlier parse
        // stay in place.
        if (jsonData == null) return;

        // Both collections are cleared before the array check below, so a payload that is not an
        // array leaves the model empty.
        TabControlEntries.Clear();
        TabRechargeDict.Clear();
        if (!jsonData.IsArray) return;

        IList<JsonData> tabArray = jsonData.ToArray();
        foreach (JsonData item in tabArray)
        {
            tabRechargeData = item;

            if (tabRechargeData == null) continue;

            // The tab name becomes the key into TabRechargeDict. Tabs whose name is null or empty
            // are skipped entirely.
            tabName = tabRechargeData["name"].ToString();

            if (!string.IsNullOrEmpty(tabName))
            {
                rechargeDatas = tabRechargeData ["rechargeList"];
                // A tab whose rechargeList is missing or not an array adds nothing, not even an
                // empty list under its name.
                if (rechargeDatas == null || !rechargeDatas.IsArray) continue;
                
                rechargeArray = rechargeDatas.ToArray();
                foreach (JsonData eachItem in rechargeArray)
                {
                    if (eachItem == null) continue;
                    // LitJson fills the public fields whose names match the item's JSON keys. The
                    // reward list is then rebuilt by hand below.
                    recharge = JsonMapper.ToObject<RechargeCommodityDataVo>(eachItem.ToJson(false));
                    // Clearing first means CRUnits holds only the rewards parsed from
                    // recharge_reward, whatever the mapper may have put there.
                    recharge.CRUnits.Clear();
                    var rewardData = eachItem["recharge_reward"];
                    // Items with an empty or non-array recharge_reward keep an empty CRUnits list
                    // but are still added to the tab.
                    if (!rewardData.IsEmpty() && rewardData.IsArray)
                    {
                        IList<JsonData> rewardDatas = rewardData.ToArray();                        
                        foreach (JsonData rewardItem in rewardDatas)
                        {
                            if (rewardItem == null) continue;
                            unit = new CRUnit();
                            // The reward's type string is converted to a CRUnit.Type value, and id
                            // and num are read as integers.
                            unit.type = rewardItem["type"].ToString().ToEnum<CRUnit.Type>();
                            unit.id = rewardItem["id"].ToInt();
                            unit.num = rewardItem["num"].ToInt();
                            recharge.CRUnits.Add(unit);
                        }                        
                    }
                    
                    // The list for a tab is created on that tab's first item. If the payload
                    // repeats a tab name, later items append to the same list.
                    if (!TabRechargeDict.TryGetValue(tabName, out recharges))
                    {
                        recharges = new List<RechargeCommodityDataVo>();
                        TabRechargeDict.Add(tabName, recharges);
                    }
                    recharges.Add(recharge.DeepClone());                                                            
                    TabRechargeDict[tabName] = recharges;
                }
            }
        }
    }
}

/// <summary>
/// 充值商城商品信息
/// </summary>
[Serializable]
public class RechargeCommodityDataVo
{
    /// <summary>
    /// 充值商品id
    /// </summary>
    public string recharge_id;    
    /// <summary>
    /// 产品ID
    /// </summary>
    public string product_id;
    /// <summary>
    /// 充值类型
    /// </summary>
    public int recharge_type;
    /// <summary>
    /// 充值商品名称 
    /// </summary>
    public string recharge_name;
    /// <summary>
    /// 充值商品描述
    /// </summary>
    public string description;
    /// <summary>
    /// 价格
    /// </summary>
    public int recharge_price;
    /// <summary>
    /// 图片
    /// </summary>
    public string recharge_pic;
    /// <summary>
    /// 有效天数
    /// </summary>
    public int validity;
    /// <summary>
    /// 限制产品数量
    /// </summary>
    public int limit; 
    /// <summary>
    /// 已经购买次数
    /// </summary>
    public int buy_times;
    /// <summary>
    /// 到期时间
    /// </summary>
    public long expire_time;    
    /// <summary>
    /// 开始时间
    /// </summary>
    public long start_time;
    /// <summary>
    /// 结束时间
    /// </summary>
    public long end_time;
	/// <summary>
	/// 是否是赠送类商品
	/// </summary>
	public int is_bonus;
    /// <summary>
    /// 排序值
    /// </summary>
    public int sort;		

    /// <summary>
    /// 商品奖励
    /// </summary>
    public List<CRUnit> CRUnits = new List<CRUnit>();

    /// <summary>
    /// 是否是赠送商品
    /// </summary>
	public bool IsBonus
	{
		// Only the exact value 1 counts as a bonus item; 0 or any other value gives false.
		get{ return is_bonus == 1; }
	}

    /// <summary>
    /// 是否是限购商品
    /// </summary>
    public bool IsLimitProduct
    {
        // A limit of 0 or below marks an item with no purchase limit.
        get { return limit > 0; }
    }

    /// <summary>
    /// 还可以购买多少次
    /// </summary>
    public int CanBuyCount
    {
        // For limit 5 and buy_times 3 this gives 2. It only means something when IsLimitProduct is
        // true, since with no limit it gives 0 minus buy_times.
        get { return limit - buy_times; }
    }

    /// <summary>
    /// 当前商品是否可以购买
    /// </summary>
    public bool CanBuy
    {
        // Unlimited items can always be bought. A limited item needs a remaining count above zero,
        // so limit 3 with buy_times 3 gives false.
        get { return (limit <= 0 || (limit > 0 && CanBuyCount > 0)); }
    }

    /// <summary>
    /// 商品价格
    /// </summary>
    public float Price
    {
        // Multiplying by 1.0f forces float division, so a recharge_price of 648 gives 6.48 rather
        // than the integer 6.
        get { return recharge_price * 1.0f / 100; }
    }
}

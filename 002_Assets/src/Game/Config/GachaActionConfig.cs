/*
 * Describes one gacha draw action and decides how its button and cost appear. GetGachaButtonIcon,
 * GetCost and GetCostUnit share one priority: Cost0 wins if it has entries and at least one unit
 * is held, otherwise a non-empty Cost is used. A change to that rule in one method should be
 * mirrored in the other two. GetAction returns the row for an action id whose type is 1.
 */
using LitJson;
using System.Collections.Generic;

public class GachaActionConfig : ConfigModel<GachaActionConfig>
{
    public int id;
    public int action_id;
    public string action_name;    //扭蛋名称
    public int type;              //单抽or十连
    public int group_id;          //扭蛋组
    public string gacha_button_show01;       //初始按钮图片
    public string gacha_button_show02;       //初始按钮图片
    public string gacha_button_show03;       //初始按钮图片
    
    public int text_tip;          //抽卡按钮文字说明

    public Cost Cost0;       //扭蛋消耗 原石
    public Cost Cost;       //扭蛋消耗  竞技场币,公会币
    public Reward Reward;   //额外跳转 1:竞技场商店；2：公会商店

    public JsonData pool_ids;

    public int max_action_num;    //限制总抽取次数
    public int num_refresh_type;  //次数几时刷新 0：永不刷新；1：日刷新'2:活动刷新
    public int use_ssr_extra_ratio; //是否使用ssr额外概率
    public JsonData ratio; //REnum1、Rmun2

    /// <summary>
    /// -1 means the pool count has not been taken yet; after the first call the cached value is
    /// returned even if pool_ids changes.
    /// </summary>
    private int poolNum = -1;
    public int GetPoolNum()
    {
        if (poolNum > -1)
        {
            return poolNum;
        }
        return poolNum = pool_ids.ToArray().Count;
    }

    /// <summary>
    /// 单抽按钮
    /// </summary>
    /// <returns></returns>
    public SpriteInfo GetButtonIcon1()
    {
        return Loader.GetSpriteInfo(PathInfo.ImageLotteryPath + gacha_button_show01);
    }

    public SpriteInfo GetButtonIcon2()
    {
        return Loader.GetSpriteInfo(PathInfo.ImageLotteryPath + gacha_button_show02);
    }

    public SpriteInfo GetButtonIcon3()
    {
        return Loader.GetSpriteInfo(PathInfo.ImageLotteryPath + gacha_button_show03);
    }

    /// <summary>
    /// 获取扭蛋按钮消耗类型
    /// </summary>
    /// <returns></returns>
    public SpriteInfo GetGachaButtonIcon()
    {
        // Cost0 with enough for one draw shows the first button image and a non-empty Cost shows
        // the second; with neither, the first image is the default.
        if (Cost0.Count > 0 && Cost0.HaveEnough(1)) 
        {
            return GetButtonIcon1();
        }
        else if (Cost.Count > 0)
        {
            return GetButtonIcon2();
        }
        return GetButtonIcon1();
    }

    /// <summary>
    /// 0 未知， 1 购买， 2 消耗绿水晶
    /// </summary>
    public int GetCost()
    {
        // Returns 2 when Cost0 is usable. With only Cost, it returns 1 if the unit can be bought
        // or one is held, and falls through to 0 otherwise; e.g. Cost0 empty, Cost set, none held
        // and not buyable gives 0.
        if (Cost0.Count > 0 && Cost0.HaveEnough(1)) 
        {
            return 2;
        }
        else if (Cost.Count > 0)
        {
            if (Cost.Unit.CanBuy()) 
            {
                return 1;
            }
            else if (Cost.HaveEnough(1)) 
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// 获取消耗资源
    /// </summary>
    public CRUnit GetCostUnit()
    {
        if (Cost0.Count > 0 && Cost0.HaveEnough(1))
        { 
            return Cost0.Unit;
        }
        else if (Cost.Count > 0)
        {
            return Cost.Unit;
        }
        // Null when Cost0 is unusable and Cost is empty, so callers must check before using the
        // unit.
        return null;
    }

    public static GachaActionConfig GetAction(int action_id)
    {
        // Returns the first match in Datas order; rows with the same action_id but another type
        // are skipped.
        foreach (KeyValuePair<int, GachaActionConfig> pair in Datas)
        {
            if (pair.Value.action_id == action_id && pair.Value.type == 1)
            {
                return pair.Value;
            }
        }
        return null;
    }
}

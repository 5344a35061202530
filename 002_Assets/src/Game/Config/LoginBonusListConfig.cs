using LitJson;

public class LoginBonusListConfig : ConfigModel<LoginBonusListConfig>
{
    public int id;
	public int type; 				//登入奖励类型（1 每日登入奖励， 2 主题登入奖励， 3 时间登入奖励， 4 星期登入奖励， 5 节日登入奖励， 6 对话节日登入奖励），前3个先
	public string name;				//标题
	public int sort;				//排序
    public int bg_pic;              //活动奖励展示
    public int start_time;         	//开始时间 
	public int end_time;			//结束时间
	public JsonData hour;           //领取时间 小时5点，22点
	public JsonData weekday;         //领取时间 星期,1,3,7
	public int appear_in_cornucopia; //出现万宝袋活动里
}

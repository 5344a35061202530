/// <summary>
/// One login bonus row: which bonus, which day and its reward.
/// </summary>
public class LoginBonusConfig : ConfigModel<LoginBonusConfig>
{
	public int id;
	public int login_bonus_id;		
	public int day;					//奖励第几天
	public Reward Reward;            //奖励
} 

/*
 * Finds a talk line by packing role, star, type and offset into one decimal id.
 */
using LitJson;

public class RoleOffsetTalkConfig : ConfigModel<RoleOffsetTalkConfig>
{
	/// <summary>
	/// 编号 = 角色编号 (3000) + 突破等级 (0-3) + 类型(0喜好事件，1伙伴对话， 2伙伴评论，3肢体接触,4赠送物)+ 对话点击类型编号 (0-9)
	/// 暂定没情况下后缀为3位数字
	/// </summary>
	public int id;
	public int star;
	public int type;
	public int type_offset;
	public int role_id;
	public string role_name;
	public string talk;

	public static RoleOffsetTalkConfig GetConfig(int roleid, int star, int type, int typeoffset)
	{
		// Example: role 3001, star 2, type 1, offset 3 gives 30010000 + 2000 + 100 + 30 + 1 =
		// 30012131.
		var id = roleid * 10000 + star * 1000 + type * 100 + typeoffset * 10 + 1;
		return Get(id);
	}
}

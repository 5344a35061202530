/// <summary>
/// 剧情配置（角色剧情 StoryConfig、街道剧情 StoryTownConfig）的共同读取方式
/// </summary>
public interface IStoryConfig
{
    /// <summary>
    /// Members use two naming styles, snake_case getters and PascalCase methods. Implementers must
    /// match each name exactly.
    /// </summary>
    int get_id();
    int get_role_id();
    string GetConditionTip();
    string get_file_name();
    bool CanEnter();
    string get_name();
    string get_remark();
    Reward get_reward();
    Cost get_cost();
    CommonAttribute get_attribute();
    int get_step();
}

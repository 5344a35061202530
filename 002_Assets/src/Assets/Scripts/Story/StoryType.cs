public enum StoryType
{
    MainStory,          // 主线剧情
    TownStory,          // 小镇剧情
    ActivityStory,      // 活动剧情
    RoleStory,          // 角色剧情
    RoleSpecialStory,   // 角色特殊剧情
    SpecialStory,       // 特殊剧情
}

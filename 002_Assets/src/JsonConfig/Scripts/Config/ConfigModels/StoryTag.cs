/// <summary>
/// 街道剧情的分组，值为剧情组的键
/// </summary>
public enum StoryTag
{
    MainStory = 1,
    ActivityStory,
}

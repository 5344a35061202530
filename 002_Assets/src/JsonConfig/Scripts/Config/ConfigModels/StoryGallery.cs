/// <summary>
/// 剧情在图鉴中的分类，值为街道剧情表的 gallery_story
/// </summary>
public enum StoryGallery
{
    Activity = 2,
}

/// <summary>
/// Memory cell labelled by gallery number padded to three digits, so 7 gives NO.007.
/// </summary>
public class MemoryBookItem : SubGridBookItem<MemoryConfig> {
    public override void SetBookConfig(MemoryConfig config) {
        base.SetBookConfig(config);
        RoleName.text = string.Format("NO.{0:000}", mBookConfig.gallery_id);
        Icon.spriteInfo = mBookConfig.GetIcon();
    }
}

/// <summary>
/// Item grid cell whose icon comes from the ItemConfig.
/// </summary>
public class PropBookItem : SubGridBookItem<ItemConfig> {
    public override void SetBookConfig(ItemConfig config) {
        base.SetBookConfig(config);
        Icon.spriteInfo = mBookConfig.GetIcon();
    }
}

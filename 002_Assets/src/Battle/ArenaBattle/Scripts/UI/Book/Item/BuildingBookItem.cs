/// <summary>
/// Building grid cell that shows the blueprint icon at the sprite's native size.
/// </summary>
public class BuildingBookItem : SubGridBookItem<BuildingConfig> {
    public override void SetBookConfig(BuildingConfig config) {
        base.SetBookConfig(config);
        Icon.spriteInfo = mBookConfig.GetBlueprintIcon(); 
        Icon.SetNativeSize();
    }
}

/// <summary>
/// Map cell whose selection only scales the marker; when a config is given it shows the map name
/// and the book map icon.
/// </summary>
public class ExploreStoryBookMapItem : SubGridBookItem<MapConfig> {
    public override void SetSelected(bool selected) {
        Selected.SetScaleEx(selected);
    }
    public override void SetBookConfig(MapConfig config) {
        base.SetBookConfig(config);
        if (config != null) {
            RoleName.text = config.map_name;
            Icon.spriteInfo = config.GetBookMapIcon();
        }
    }
}

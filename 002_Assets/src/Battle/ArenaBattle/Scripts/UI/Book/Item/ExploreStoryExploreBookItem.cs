/// <summary>
/// Explore cell whose selection only scales the marker, bypassing the tip, and whose label is the
/// explore name.
/// </summary>
public class ExploreStoryExploreBookItem : SubGridBookItem<MapExploreConfig> {
    public override void SetSelected(bool selected) {
        Selected.SetScaleEx(selected);
    }
    public override void SetBookConfig(MapExploreConfig config) {
        base.SetBookConfig(config);
        if (config != null) {
            RoleName.text = config.explore_name;
        }
    }
}

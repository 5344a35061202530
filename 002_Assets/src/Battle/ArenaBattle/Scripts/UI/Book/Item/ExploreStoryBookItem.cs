/// <summary>
/// Map event cell: selecting it only scales the marker, without tip handling, and the label is
/// event_name.
/// </summary>
public class ExploreStoryBookItem : SubGridBookItem<MapEventConfig> {
    public override void SetSelected(bool selected) {
        Selected.SetScaleEx(selected);
    }
    public override void SetBookConfig(MapEventConfig config) {
        base.SetBookConfig(config);
        if (config != null) {
            RoleName.text = config.event_name;
        }
    }
}

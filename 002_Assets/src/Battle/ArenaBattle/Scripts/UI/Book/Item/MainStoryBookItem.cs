/// <summary>
/// Main story town cell: selecting it only scales the marker, and the label is the town name.
/// </summary>
public class MainStoryBookItem : SubGridBookItem<StoryTownConfig> {
    public override void SetSelected(bool selected) {
        Selected.SetScaleEx(selected);
    }
    public override void SetBookConfig(StoryTownConfig config) {
        base.SetBookConfig(config);
        if (config != null) {
            RoleName.text = config.name;
        }
    }
}

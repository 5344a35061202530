/// <summary>
/// Story cell that toggles only the Selected marker's scale, skipping the base tip handling. It
/// shows the info node regardless of IsGet and takes the name from a StoryTownConfig or a
/// MapEventConfig.
/// </summary>
public class ActivityStoryBookItem : SubGridBookItem<StoryTownConfig> {
    public override void SetSelected(bool selected) {
        Selected.SetScaleEx(selected);
    }
    public void SetBookConfig(MapEventConfig config) {
        SetDefault();
        InfoNode.SetActiveEx(true);
        NullNode.SetActiveEx(false);
        if (config != null) {
            RoleName.text = config.event_name;
        }
    }
    public override void SetBookConfig(StoryTownConfig config) {
        SetDefault();
        InfoNode.SetActiveEx(true);
        NullNode.SetActiveEx(false);
        if (config != null) {
            RoleName.text = config.name;
        }
    }
}

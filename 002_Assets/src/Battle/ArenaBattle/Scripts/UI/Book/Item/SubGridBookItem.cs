/// <summary>
/// Binds one config and clears the selection. It then shows the info node and the new tag when the
/// config is collected, or the empty node when it is null or not collected.
/// </summary>
public class SubGridBookItem<T2> : SubBookItem where T2 : ConfigModel<T2>{
    protected T2 mBookConfig;
    public virtual void SetBookConfig(T2 config) {
        mBookConfig = config;
        SetSelected(false);
        if (mBookConfig != null && mBookConfig.IsGet) {
            SetDefault();
            InfoNode.SetActiveEx(true);
            NullNode.SetActiveEx(false);
            SetNewTag(config.IsNew);
        } else {
            InfoNode.SetActiveEx(false);
            NullNode.SetActiveEx(true);
        }
    }
}

/// <summary>
/// On start, opens YLAVGView asynchronously and calls OnStartFinished only from the open callback.
/// </summary>
public class AVGScene : NavigateController
{
    protected override void OnStart()
    {
        base.OnStart();

        OpenViewAsync<YLAVGView>(false, ret => { OnStartFinished(); });
    }
}

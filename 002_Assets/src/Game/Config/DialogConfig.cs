/// <summary>
/// Holds one dialog row of four integer fields, with an empty load-finished hook.
/// </summary>
public class DialogConfig : ConfigModel<DialogConfig>
{
    public int dialog_id = 0;
    public int alert_type = 0;
    public int title = 0;
    public int content = 0;

    public DialogConfig() { }

    //加载完毕
    public override void OnCheckLoadEnded() { }
}

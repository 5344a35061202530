/*
 * Registers three script-tag handlers that write guide settings onto the user's GuideModel. A
 * shared static instance hides the base Handler field. Each handler returns 0, except when
 * guide_wait sets build or focus, which returns the wait-for-touch code.
 */
using AVG;

// 气泡剧情（新手引导）的标签执行
public class BubbleAVGHandlers : Handlers
{
    public static new BubbleAVGHandlers Handler = new BubbleAVGHandlers();

    public BubbleAVGView View;      // 当前显示的气泡剧情界面

    public BubbleAVGHandlers()
    {
        Register("guide_wait", GuideWait);
        Register("guide_tips", GuideTips);
        Register("guide_stage", GuideStage);
    }

    // 引导等待方式: none / build / focus
    int GuideWait(KSElm elm)
    {
        var model = UserModel<GuideModel, GuideConfig>.User;
        // Any type other than build or focus, including a missing one, resets the wait to none.
        switch (elm.String("type"))
        {
            case "build":
                model.WaitType = GuideModel.Wait.TouchBuild;
                return (int)WaitStopType.WaitTouch;
            case "focus":
                model.WaitType = GuideModel.Wait.Focus;
                return (int)WaitStopType.WaitTouch;
            default:
                model.WaitType = GuideModel.Wait.WaitNone;
                return 0;
        }
    }

    int GuideTips(KSElm elm)
    {
        UserModel<GuideModel, GuideConfig>.User.Tips = elm.String("text");
        return 0;
    }

    int GuideStage(KSElm elm)
    {
        var model = UserModel<GuideModel, GuideConfig>.User;
        model.StageGuideId = elm.Int("id");
        // When the tag has no type, the current GuideType is kept.
        model.GuideType = elm.Int("type", model.GuideType);
        return 0;
    }
}

/*
 * Fetches every main-type operating activity, casts each to its main-activity model, and walks its
 * stories without acting on them yet.
 */
using System.Collections.Generic;
using LitJson;
public class ActivityStoryHelper
{
    public static void CheckAndOpenTips()
    {
        List<OperateActivityModel> acts = ModelMgr.GetInstance().GetModel<OperateActivityData>().GetActivitiesByType(OperateActivityData.ActType.Main);
        foreach (OperateActivityMainModel mainAct in acts)
        {
            foreach (var item in mainAct.Storys)
            {

            }
        }
    }
}

/*
 * Reports a triggered tutorial step to the server and updates the local guide state. A step with
 * finish set stores the stage guide id before the request is sent. A step with stage_finish set
 * records a finished result for its guide type only after the reply arrives.
 */
using UnityEngine;

public class GuideRequest : Request
{

	// Use this for initialization
	void Start () {
	
	}

    public static void Trigger(string guide_id,Callback cb = null)
    {
        PostData data = new PostData();

        //提前判断
        GuideConfig guideConfig = ConfigModel<GuideConfig>.Get(guide_id.ToInt());
        if (guideConfig.finish == 1)
        {
            GuideModel.User.StageGuideId = guideConfig.guide_id;
        }

        data["id"] = guide_id;
        Post("guide/Trigger", data, (ret) =>
        {
            if(guideConfig.stage_finish == 1)
            {
                GuideModel.GuideResult result = new GuideModel.GuideResult();
                result.GuideId = guideConfig.guide_id;
                result.GuideType = guideConfig.guide_type;
                result.Finished = true;
                GuideModel.User.Results[guideConfig.guide_type] = result;
            }

            if (cb != null)
                cb();
        });
    }
}

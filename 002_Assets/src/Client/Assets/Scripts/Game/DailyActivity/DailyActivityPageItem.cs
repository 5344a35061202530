/*
 * One clickable daily activity icon that opens the activity list filtered to its own type.
 */
using UnityEngine;

public class DailyActivityPageItem : MonoBehaviour
{
    public UIImage icon;

    DailyActivityModel _model;

    public void SetModel(DailyActivityModel model)
    {
        _model = model;
        icon.spriteInfo = _model.GetSmallIcon();
    }

    public void OnClickItem()
    {
        // A pending guide tip is shown in place of the list, and the click goes no further.
        if (UserModel<GuideModel, GuideConfig>.User.Tips != string.Empty)
        {
            AlertHelper.Open(UserModel<GuideModel, GuideConfig>.User.Tips);
            return;
        }
        if (BubbleAVGView.IsActive())
        {
            return;
        }

        // The hundreds part of the type code picks the category. Example: 203 gives category 2,
        // and the full 203 is also passed to narrow the list.
        DailyActivityData.ActivityType type = (DailyActivityData.ActivityType)(_model.type / 100);
        Navigation.OpenViewAsync<DailyActivityView>(false, (ret) =>
        {
            (ret as DailyActivityView).SetType(type, _model.type);
        });
    }
}

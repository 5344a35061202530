/*
 * Story button cell that shows a story's name and trend icon. The button is enabled only when the
 * story is opened and can be entered. A click switches from the book to the AVG view with the
 * story's file.
 */
using UnityEngine;

public class SubRoleStoryBookItem : TableViewCell {
    public UIText VELDEBEXStoryNameText;
    public UIImage TrendIcon;
    public VELDEBEXButton VELDEBEXButton;
    private StoryModel mStoryModel;
    public void SetModel(StoryModel model) {
        mStoryModel = model;
        VELDEBEXStoryNameText.text = mStoryModel.Config.get_name();
        RoleStoryHelper.SetYinYangIcon(TrendIcon, model);
        VELDEBEXButton.SetEnabled( model.State >= StoryState.Opend && model.Config.CanEnter());
    }
    public override void OnCellClick() {
        NavigateController.SwitchState = SceneSwitchState.BookToAvg;
        YLAVGView.SwitchToAVG(mStoryModel.Config.get_file_name());
    }
}

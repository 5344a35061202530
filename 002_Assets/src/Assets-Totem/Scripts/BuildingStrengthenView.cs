/*
 * Fills a building-upgrade dialog from a BuildingModel. SetModel looks up the next level's config
 * and shows the levels, effect, build time and costs. The confirm handler sends the upgrade
 * request and closes the dialog.
 */
using UnityEngine;

/// <summary>
/// 建筑升级
/// </summary>
public class BuildingStrengthenView : ViewController
{
    public UIText BuildName;
    public UIText LevelText;
    public UIText NextLevelText;
    public UIText EffectText;
    public UIText TimeText;
    public CostItemIcon[] Costs;
    public VELDEBEXButton ConfirmButton;

    private BuildingModel mModel;
    private BuildingLvupConfig mNextConfig;

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }

    public override AidViewType MyAidType { get { return AidViewType.None; } }

    public void SetModel(BuildingModel model)
    {
        mModel = model;
        // A null result, meaning no next level, blanks the effect and time, hides every cost slot
        // and disables the confirm button.
        mNextConfig = model.Config.GetLvup(model.level + 1);
        BuildName.text = model.Config.build_name;
        LevelText.text = TextConfig.Tr(10000005) + model.level;
        NextLevelText.text = TextConfig.Tr(10000005) + (model.level + 1);
        EffectText.text = mNextConfig == null ? string.Empty : mNextConfig.GetBuildEffectText('\n');
        // build_cd is split as seconds, so 3725 shows as 01:02:05.
        TimeText.text = mNextConfig == null ? string.Empty : string.Format("{0:D2}:{1:D2}:{2:D2}", mNextConfig.build_cd / 3600, mNextConfig.build_cd % 3600 / 60, mNextConfig.build_cd % 60);
        for (int i = 0; i < Costs.Length; i++)
        {
            // Slots past the number of configured costs are hidden.
            bool show = mNextConfig != null && i < mNextConfig.BuildCost.Count;
            Costs[i].gameObject.SetActiveEx(show);
            if (show)
            {
                Costs[i].SetItemCost(mNextConfig.BuildCost[i]);
            }
        }
        ConfirmButton.SetEnabled(mNextConfig != null);
    }

    public void OnConfirmClick()
    {
        // CanUpgrade is checked again at click time rather than relying on the button state set in
        // SetModel.
        if (mModel == null || !mModel.CanUpgrade()) return;
        TownRequest.UpgradeBuilding(mModel);
        OnCloseClick();
    }
}

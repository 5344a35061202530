/*
 * A table cell for one merge entry, used in one of two ways. SetCRUnit shows an ingredient with
 * the amount needed against the amount held. SetConfig shows a combine recipe with its reward
 * icon, selection highlight and level lock.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class MergeItemIcon : TableViewCell
{
    public UIImage FrameBG;
    public UIImage Frame;
    public UIImage Icon;
    public GameObject SelectedGo;
    public GameObject LevelLimit;
    public UIText LevelText;

    public GameObject CountsGo;
    public UIText NeedCount;
    public UIText HaveCount;

    public static Vector2 CellSize = new Vector2(122f, 132f);
    /// <summary>
    /// A null config hides the icon and both count texts and returns early. Otherwise the need text
    /// is the per-unit amount times count, so num 3 with count 4 shows "x 12". The have text is the
    /// held amount after a slash.
    /// </summary>
    public void SetCRUnit(CRUnit config,long count)
    {
        if (config == null)
        {
            Icon.enabled = false;
            NeedCount.enabled = false;
            HaveCount.enabled = false;
            return;
        }
        Icon.enabled = true;
        NeedCount.enabled = true;
        var num = config.num * count;
        NeedCount.text = "x " + num;

        var count2 = ItemModel.GetCount(config.id);
        HaveCount.enabled = true;
        HaveCount.text = "/"+count2;

        Icon.spriteInfo = config.GetIcon();
        Icon.SetNativeSize();

    }

    public void SetConfig(CombineConfig config, bool isSelected)
    {
        SetSelected(isSelected);
        Icon.spriteInfo = config.Reward.Unit.GetIcon();

        // The lock object ends up active exactly when the recipe is not open. The check skips
        // SetActiveEx when the state already matches.
        if (LevelLimit.activeSelf == config.openState)
            LevelLimit.SetActiveEx(!config.openState);

        if (!config.openState)
            LevelText.text = TextConfig.Tr(10000005) + " " + config.build_lv;
        

    }
    public void SetSelected(bool isSelected)
    {
        if (isSelected != SelectedGo.activeSelf)
            SelectedGo.SetActiveEx(isSelected);
    }
}

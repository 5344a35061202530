/*
 * Sets up one gacha button from a GachaActionConfig. It toggles a gray, unclickable state, shows
 * the cost number and icon, swaps the button sprite, and shows a tip only when the config has one.
 * The gray state is applied before the null check, so a null config still grays or restores the
 * button but leaves the earlier texts and images as they were.
 */
using UnityEngine;

public class LotteryButtonItem : MonoBehaviour
{
    public UIText TipText;
    public UIText CostCount;
    public UIText CostText;
    public UIImage ConsumeImage;
    public UIImage BtnImage;
    public UIImage DesImage;


    protected GachaActionConfig mGachaActionConfig;

    public void SetModel(GachaActionConfig config, bool gray)
    {
        // Gray mode turns off raycasts on the button image so clicks no longer reach it, and the
        // else branch removes GrayColor, so calling again with false undoes it.
        if (gray)
        {
            BtnImage.raycastTarget = false;
            gameObject.GetOrAddComponent<GrayColor>();
        }
        else
        {
            BtnImage.raycastTarget = true;
            GrayColor grayComponent = GetComponent<GrayColor>();
            if (grayComponent != null)
            {
                Destroy(grayComponent);
            }
        }

        if (config == null)
            return;

        mGachaActionConfig = config;

        var cost = mGachaActionConfig.GetCostUnit();

        CostCount.text = cost.num.ToString();
        // The cost label text is shown only for faith costs; any other cost type hides it.
        if (cost.type == CRUnit.Type.faith)
        {
            CostText.SetActiveEx(true);
            CostText.text = TextConfig.Tr(10400012); // 信仰抽
        }
        else
        {
            CostText.SetActiveEx(false);
        }

        ConsumeImage.spriteInfo = mGachaActionConfig.GetGachaButtonIcon();
        ConsumeImage.SetNativeSize();

        BtnImage.spriteInfo = mGachaActionConfig.GetButtonIcon3();
        BtnImage.SetNativeSize();

        // text_tip is a text id, and zero or below hides the tip.
        if (mGachaActionConfig.text_tip > 0)
        {
            TipText.SetActiveEx(true);
            TipText.text = TextConfig.Tr(mGachaActionConfig.text_tip);
        }
        else
        {
            TipText.SetActiveEx(false);
        }
    }
}

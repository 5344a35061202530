/*
 * Page cell with a background image field; Start does nothing.
 */
using UnityEngine;

public class LotteryMainPageCell : PageViewCell
{
    public UIImage Bg;

    private void Start()
    {
    }
}

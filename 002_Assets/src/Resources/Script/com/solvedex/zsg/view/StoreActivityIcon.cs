/*
 * Store event cell that shows the event image and a date label made of translated text 10000005
 * plus a literal "1"; OnEnter raises the base cell click.
 */
using UnityEngine;
using UnityEngine.UI;
public class StoreActivityIcon : TableViewCell
{
    public UIImage Icon;
    public UIText Date;
    StoreEventConfig _config;

    public void SetConfig(StoreEventConfig config)
    {
        _config = config;
        Icon.spriteInfo = Loader.GetSpriteInfo(_config.image_url);
        Date.text = TextConfig.Tr(10000005) + "1";
    }

    public void OnEnter()
    {
        OnCellClick();
    }
}

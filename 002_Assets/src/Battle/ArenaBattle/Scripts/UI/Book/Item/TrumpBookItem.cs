/// <summary>
/// Trump grid cell whose selection only scales the marker. It shows a number such as NO.012, the
/// icon and the element. A collected entry gets the config's background and rarity frame under the
/// info node. Otherwise it gets the default sprites, with the frame placed last under the empty
/// node.
/// </summary>
public class TrumpBookItem : SubGridBookItem<TrumpConfig> {
    public SpriteInfo defaultBg;
    public SpriteInfo defaultFrame;
    public override void SetSelected(bool selected) {
        Selected.SetScaleEx(selected);
    }
    public override void SetBookConfig(TrumpConfig config) {
        base.SetBookConfig(config);
        RoleName.text = string.Format("NO.{0:000}", mBookConfig.gallery_id);
        Icon.spriteInfo = mBookConfig.GetIcon();
        Element.SetScaleEx(mBookConfig != null && mBookConfig.IsGet);
        Element.spriteInfo = config.GetElementIcon();
        if (config.IsGet)
        {
            IconBG.spriteInfo = config.GetFrameBG();
            Frame.spriteInfo = config.GetRarityFrame();
            Frame.transform.parent = InfoNode.transform;
            Frame.transform.SetSiblingIndex(1);
        }
        else
        {
            IconBG.spriteInfo = defaultBg;
            Frame.spriteInfo = defaultFrame;
            Frame.transform.parent = NullNode.transform;
            Frame.transform.SetAsLastSibling();
        }
    }
}

/*
 * Table cell that shows one drop unit, with its icon and frame background.
 */
using UnityEngine;

public class DropItem : TableViewCell
{
    public UIImage BG;

    public UIImage Icon;

    public UIImage Frame;

    CRUnit _model;

    public void SetDrop(CRUnit model)
    {
        this._model = model;
        Icon.spriteInfo = this._model.GetIcon();
        BG.spriteInfo = this._model.GetFrameBG();
    }
}

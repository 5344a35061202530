/*
 * Enemy cell used in the book grid and for a standalone enemy display. The Frame image moves
 * between the info and empty nodes so it stays under whichever node is shown.
 */
using UnityEngine;
public class MonsterBookItem : SubGridBookItem<EnemyInfoConfig> {
    public override void SetSelected(bool selected) {
        Selected.SetScaleEx(selected);
    }
    public override void SetBookConfig(EnemyInfoConfig config) {
        base.SetBookConfig(config);
        SetSelected(false);
        RoleName.text = string.Format("NO.{0:000}", mBookConfig.gallery_id);
        mBookConfig.SetIconAsync(Icon);
        // A collected enemy puts the frame second under InfoNode; otherwise the frame goes last
        // under NullNode and draws above its siblings.
        if (config.IsGet) {
            Frame.transform.SetParent(InfoNode.transform);
            Frame.transform.SetSiblingIndex(1);
        } else {
            Frame.transform.SetParent(NullNode.transform);
            Frame.transform.SetAsLastSibling();
        }
    }
    /// <summary>
    /// Shows any enemy as collected, with the name and the new tag hidden.
    /// </summary>
    public void SetEnemyConfig(EnemyInfoConfig config) {
        RoleName.SetActiveEx(false);
        config.SetIconAsync(Icon);
        Frame.transform.SetParent(InfoNode.transform);
        Frame.transform.SetAsLastSibling();
        InfoNode.SetActiveEx(true);
        NullNode.SetActiveEx(false);
        SetNewTag(false);
    }
}

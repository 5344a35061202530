/*
 * Cell for one evolution form of a role. It sets the form label and icon for the given index and
 * enables the button only when the role's star is at least that index.
 */
using UnityEngine;
public class RoleDetailsBookItem : TableViewCell{
    public UIImage IconBG;
    public UIImage Icon;
    public UIImage Selected;
    public UIText RoleShape;
    public VELDEBEXButton VELDEBEXButton;
    protected string[] m_EvoStrs;
    public bool IsSelected {
        get;
        private set;
    }
    public void SetBookConfig(RoleConfig config, RoleModel model,int index = 0) {
        if (config != null) {
            SetSelected(false);
            // The label pair is built once and reused, so index must be 0 or 1.
            if (m_EvoStrs == null || m_EvoStrs.Length < 2) {
                m_EvoStrs = new string[] { TextConfig.Tr(11900004), TextConfig.Tr(11900018) };
            }
            RoleShape.text = m_EvoStrs[index];
            BookHelper.SetCharaIcon(Icon, config, index);
            VELDEBEXButton.SetEnabled(model.star >= index);
        }
    }
    public virtual void SetSelected(bool selected) {
        IsSelected = selected;
        this.Selected.gameObject.SetActiveEx(selected);
    }
}

/*
 * Shows a preview of one memory. SetModel sets the foreground image and its frame together from
 * the given config.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class MemoryPreView : ViewController
{
    public UIImage FgIcon;
    public UIImage FgFrame;
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }
    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }
    private MemoryConfig m_config;
    public override string ViewNameStr
    {
        get
        {
            return "#$9e75d5ec$#";
        }
    }

    public void SetModel(MemoryConfig cfg)
    {
        m_config = cfg;
        FgIcon.spriteInfo = m_config.GetFGIcon();
        FgFrame.spriteInfo = m_config.GetMemoryFGFrame();
    }
}

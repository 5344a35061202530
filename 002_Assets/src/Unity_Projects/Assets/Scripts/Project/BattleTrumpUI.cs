using DG.Tweening;
using UnityEngine;

using UnityEngine.UI;

using Image = UnityEngine.UI.Image;

public class BattleTrumpUI : MonoBehaviour
{
    public bool Enabled = true;

    public int TrumpIndex;

    public UIImage TrumpImage;
    public UIImage TrumpMask;
    public UIImage TrumpElement;
    public Button Btn;


    public float viewFillAmount;
    public float realFillAmount;
    public static BattleTrumpUI SkillUI;

    private void Start()
    {
    }

    public void UpdatePower()
    {
    }

    public void OnTeamSkillClick()
    {
    }
}

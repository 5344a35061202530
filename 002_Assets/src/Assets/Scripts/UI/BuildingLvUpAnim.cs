/*
 * Overlay for a building's upgrade countdown: SetSpace picks which of the four Roots show for the
 * footprint, SetCd shows or hides the overlay and starts or blanks the timer, and OnCDOver swaps
 * in the finish text.
 */
using UnityEngine;


public class BuildingLvUpAnim : MonoBehaviour
{
    public CoolDown CD;
    public GameObject Chuizi;
    public string CDOverText;
    public GameObject[] Roots = new GameObject[0];

    public void SetSpace(Vector2Int space)
    {
        // Roots needs at least four entries: an x of 3 shows index 3 instead of 2, and a y of 3
        // shows index 1 instead of 0.
        if (space.x == 3)
        {
            Roots[2].SetActiveEx(false);
            Roots[3].SetActiveEx(true);
        }
        else
        {
            Roots[2].SetActiveEx(true);
            Roots[3].SetActiveEx(false);
        }
        if (space.y == 3)
        {
            Roots[0].SetActiveEx(false);
            Roots[1].SetActiveEx(true);
        }
        else
        {
            Roots[0].SetActiveEx(true);
            Roots[1].SetActiveEx(false);
        }
    }

    public void SetCd(int cdtime)
    {
        // A positive value is an end time shifted by ServerTimeOffset, -1 shows a placeholder with
        // no countdown, and 0 or any other negative hides the overlay.
        if (cdtime > 0)
        {
            Show();
            Chuizi.SetActiveEx(true);
            CD.EndTime = cdtime - GameTimeTool.ServerTimeOffset;
        }
        else if (cdtime == -1)
        {
            Show();
            Chuizi.SetActiveEx(true);
            CD.SetText("--:--:--");
        }
        else
        {
            Hide();
        }
    }

    public void OnCDOver()
    {
        Chuizi.SetActiveEx(false);
        CD.SetText(CDOverText);
    }

    public void Show()
    {
        this.gameObject.SetActiveEx(true);
    }

    public void Hide()
    {
        this.gameObject.SetActiveEx(false);
    }
}

/*
 * Fades a tip's CanvasGroup in and out over Duration seconds, then reports to TextChangedView,
 * which it also leaves when destroyed.
 */
using UnityEngine;
public class ChangeTextAlpha : MonoBehaviour
{
    public float Duration = 1f;
    public UIText Text;
    private float RestTime;
    public CanvasGroup Canvas;
    public RectTransform TipPar;

    void Start()
    {
        RestTime = Duration;
    }
    private void OnDestroy()
    {
        TextChangedView.RemoveText(this);
    }

    void Update()
    {
        ChangeAlpha();
    }

    public void ChangeAlpha()
    {

        if (RestTime <= 0)
        {
            TextChangedView.TextChangeAlphaOver(this);
        }
        else
        {
            // This is a triangle curve that is zero at both ends and peaks at the midpoint. With
            // Duration 1, RestTime 0.9 gives (0.5 - 0.4) * 5 = 0.5, and RestTime 0.5 gives 2.5.
            float k = (Duration * 0.5f - Mathf.Abs(RestTime - Duration * 0.5f)) * 5;
            Canvas.alpha = (k);
        }

        RestTime -= Time.deltaTime;
    }
    public void SetText(string text)
    {
        Text.text = text;
    }
}

/*
 * SelectedAnimation bobs a RectTransform vertically around its Awake position while enabled.
 * SetSelected turns the component on or off, and Update plays one 4×Duration cycle, repeating it
 * when isLoop is set.
 */
using UnityEngine;

public class SelectedAnimation : MonoBehaviour
{
    public float Duration = 0;
    public float AniDistance = 20;
    public bool isLoop;

    float m_RestTime = 0;
    float m_ScaleTime = 0;
    float ScaleDelta = 0;
    RectTransform RectTrans;

    Vector2 OriginPos;

    // Use this for initialization
    public void Awake()
    {
        RectTrans = GetComponent<RectTransform>();
        OriginPos = RectTrans.anchoredPosition;

        // One cycle lasts 4×Duration. ScaleDelta is the movement speed in units per second.
        m_RestTime = Duration * 4;
        m_ScaleTime = Duration * 2;
        ScaleDelta = AniDistance / Duration;
    }

    public void SetSelected(bool isSelected)
    {
        if (isSelected)
        {
            // The timer is reset only when turning on from a disabled state, so selecting again
            // while running does not restart the cycle.
            if (!isActiveAndEnabled)
            {
                enabled = true;
                m_RestTime = Duration * 4;
            }
        }
        else
        {
            if (isActiveAndEnabled)
            {
                if (RectTrans != null)
                {
                    RectTrans.localScale = Vector3.one;
                }
                enabled = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        m_RestTime -= Time.deltaTime;
        if (m_RestTime < 0)
        {
            if (isLoop)
            {
                m_RestTime = Duration * 4;
            }
            else
            {
                this.transform.localScale = Vector3.one;
                this.enabled = false;
                return;
            }
        }
        // The raw offset runs from -2A to +2A, where A is AniDistance, and the branches below fold
        // it into 0→-A→0→+A→0. For example, with Duration 0.5 and A 20, a raw -40 becomes 0 and
        // -20 stays -20, over a 2-second cycle.
        float offset = (m_ScaleTime - m_RestTime) * ScaleDelta;
        if (offset + AniDistance < 0)
        {
            offset = -AniDistance - (AniDistance + offset);
        }
        else if (offset > AniDistance)
        {
            offset = AniDistance - (offset - AniDistance);
        }
        RectTrans.anchoredPosition = OriginPos + Vector2.up * offset;
    }
}

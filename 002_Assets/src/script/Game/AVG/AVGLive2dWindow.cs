/*
 * Renders a camera into a render texture sized to the L2D RawImage and shows it there, destroying
 * the texture along with this object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class AVGLive2dWindow : MonoBehaviour
{
    public Camera Camera;
    public SpriteRenderer Bg;

    public Transform Root;
    public RawImage L2D;

    private RenderTexture m_RenderTexture;

    void Awake()
    {
        RenderTexture r = new RenderTexture((int)L2D.rectTransform.sizeDelta.x, (int)L2D.rectTransform.sizeDelta.y, 1);
        L2D.texture = r;
        Camera.targetTexture = r;
        m_RenderTexture = r;
    }

    void OnDestroy()
    {
        Destroy(m_RenderTexture);
    }
}

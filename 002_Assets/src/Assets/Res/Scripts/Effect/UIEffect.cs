/*
 * Shows a prefab effect inside the UI by having a dedicated orthographic camera draw it into a
 * RenderTexture that a RawImage displays. CreateEffect builds the RawImage object and calls
 * Create, which makes the texture and camera, loads the prefab under the camera and sets isInit so
 * Start skips its own setup. OnDestroyEffect removes the texture, the camera object and this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEffect : MonoBehaviour {
    public RawImage Image;

    public Camera UIEffectCamera;

    public Vector3 Size = new Vector3(1334, 750, 0);
    protected RenderTexture texture;
    /// <summary>
    /// Set by Create so Start does not replace the texture that Create already wired up.
    /// </summary>
    bool isInit;

    void Start() {
        if(isInit) {
            return;
        }
        // Used when Image and UIEffectCamera are assigned beforehand; Size 1334x750 gives the
        // texture's pixel size.
        texture = new RenderTexture((int)Size.x, (int)Size.y, 0);
        Image.texture = texture;
        UIEffectCamera.targetTexture = texture;
    }

    public static UIEffect CreateEffect(Transform par, string path, float x = 0, float y = 0) {
        GameObject go = new GameObject("EffectImage", typeof(RectTransform), typeof(RawImage));
        var rectTrans = go.GetComponent<RectTransform>();

        rectTrans.SetParent(par);
        rectTrans.anchoredPosition = Vector2.zero;
        rectTrans.localScale = Vector3.one;
        rectTrans.sizeDelta = new Vector2(1334, 750);
        rectTrans.SetAsLastSibling();

        var uie = go.AddComponent<UIEffect>();

        uie.Create(path,x,y);
        return uie;
    }

    public void Create(string path, float x = 0, float y = 0)
    {
        Image = GetComponent<RawImage>();
        Image.raycastTarget = false;
        Image.material = Resources.Load<Material>("Effect/Add");
        texture = new RenderTexture((int)Size.x, (int)Size.y, 0);
        Image.texture = texture;
        Image.SetNativeSize();

        GameObject go = new GameObject();
        UIEffectCamera = go.AddComponent<Camera>();
        UIEffectCamera.name = "Effect_Camera";
        UIEffectCamera.orthographic = true;
        // 375 is half the 750-pixel texture height, so one camera unit covers one texture pixel
        // vertically.
        UIEffectCamera.orthographicSize = 375;
        UIEffectCamera.farClipPlane = 100;
        UIEffectCamera.clearFlags = CameraClearFlags.SolidColor;
        UIEffectCamera.backgroundColor = new Color(0, 0, 0, 0.8f);
        UIEffectCamera.targetTexture = texture;
        Transform camTrans = go.GetComponent<Transform>();
        Transform trans = transform;
        // The camera becomes a sibling of the image at the same local position.
        camTrans.SetParent(trans.parent);        
        camTrans.localScale = Vector3.one;
        camTrans.localPosition = trans.localPosition;
        go.AddComponent<FlareLayer>();

        var effectOrigin = Resources.Load<GameObject>(path);
        var eg = GameObject.Instantiate(effectOrigin, camTrans);
        var egTrans = eg.GetComponent<RectTransform>();
        // A z of 20 keeps the effect in front of the camera and within its far clip plane of 100.
        egTrans.localPosition = new Vector3(x, y,20);
        egTrans.localScale = Vector3.one;

        isInit = true;
    }

    public void OnDestroyEffect() {
        // Unhook the texture from the camera and the image before destroying it.
        UIEffectCamera.targetTexture = null;
        Image.texture = null;
        Destroy(texture);
        Destroy(UIEffectCamera.gameObject);
        Destroy(this.gameObject);
    }

    public UISpriteRenderer GetIcon() {
        // Searches the effect instance under the camera and returns null if none is found.
        return UIEffectCamera.GetComponentInChildren<UISpriteRenderer>();
    }
}

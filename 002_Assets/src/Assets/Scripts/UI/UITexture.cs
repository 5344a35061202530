/*
 * Shows a texture in a RawImage, either loaded by name through AssetsLoadMgr or rendered live from
 * a camera into a RenderTexture. SetTextureName stores the name, and _RefreshTexture starts at
 * most one asynchronous load at a time. callback installs the result if it is still wanted, or
 * starts a load for a name requested meanwhile. SetTexture destroys the previous texture through
 * the manager and toggles isRender, which decides whether OnPopulateMesh builds geometry.
 * OnDestroy releases the render texture or the loaded texture and drops any pending callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/UITexture")]
public class UITexture : UnityEngine.UI.RawImage
{
    /// <summary>
    /// 关闭 Render texture
    /// </summary>
    public static bool CloseRt = false;

    [SerializeField]
    private string _texName;
    /// <summary>
    /// Name of the texture actually installed, compared in callback to decide whether a reload is
    /// needed.
    /// </summary>
    private string _curTextureName;
    /// <summary>
    /// Prevents a second LoadAsync while one is outstanding, so a newer name is picked up when the
    /// current load completes.
    /// </summary>
    private bool _isLoading;

    public RenderTexture rtexture;
    public Camera targetCamera;

    private Material mat;
    private Material defaultMat;
    private bool _gray = false;

    private float grayScale = 0.32f;

    /// <summary>
    /// Set by SetTexture to whether a texture is present.
    /// </summary>
    private bool _isRender = true;

    public bool Gray
    {
        set
        {
            _gray = value;
            if (_gray)
            {
                if (mat == null)
                {
                    defaultMat = this.material;
                    Shader shader = Shader.Find("SC/UI/UIGray");
                    if (shader != null)
                    {
                        mat = new Material(shader);
                        mat.SetFloat("_GrayScale", grayScale);
                    }
                }
                if (mat != null)
                {
                    this.material = mat;
                }
            }
            else
            {
                if (mat != null)
                {
                    this.material = defaultMat;
                }
            }
        }
        get { return _gray; }
    }
    public bool isRender
    {
        get { return _isRender; }
        // The graphic is marked dirty only on an actual change, so the mesh is rebuilt once per
        // toggle.
        set
        {
            if (_isRender != value)
            {
                _isRender = value;
                this.SetAllDirty();
            }
        }
    }

    public void SetGrayScale(float f)
    {
        this.grayScale = f;
        if (mat != null)
        {
            mat.SetFloat("_GrayScale", grayScale);
        }
    }

    public string GetTextureName()
    {
        return _texName;
    }
    /// <summary>
    /// The empty-name check means null or empty is never short-circuited, so clearing an
    /// already-empty name still clears the texture.
    /// </summary>
    public void SetTextureName(string tex)
    {
        if (!string.IsNullOrEmpty(_texName) && _texName.Equals(tex))
        {
            return;
        }
        _texName = tex;
        _RefreshTexture();
    }

    /// <summary>
    /// An empty name destroys and clears the current texture. A name set while a load is running
    /// only updates _texName, and callback notices the difference.
    /// </summary>
    private void _RefreshTexture()
    {
        if (string.IsNullOrEmpty(_texName))
        {
            SetTexture(null, null);
        }
        else if (!_isLoading)
        {
            _isLoading = true;
            AssetsLoadMgr.I.LoadAsync(_texName, callback, null);
        }
    }

    /// <summary>
    /// The previous texture is handed to AssetsLoadMgr.Destroy before being replaced. _texName is
    /// overwritten too, so SetTexture(tex, null) also clears the requested name.
    /// </summary>
    public void SetTexture(Texture tex, string name)
    {
        if (null != texture)
        {
            AssetsLoadMgr.I.Destroy(texture);
        }

        _curTextureName = name;
        _texName = name;
        texture = tex;
        this.isRender = (null != texture);
    }

    /// <summary>
    /// Example: "A" is requested, then "B" while "A" is loading. When "A" arrives, _texName is "B",
    /// which differs from both the delivered name and _curTextureName, so a load of "B" starts. If
    /// the name was cleared meanwhile, the delivered object is destroyed.
    /// </summary>
    void callback(string name, UnityEngine.Object obj)
    {
        _isLoading = false;
        if (string.IsNullOrEmpty(_texName))
        {
            AssetsLoadMgr.I.Destroy(obj);
            return;
        }
        if (_texName.Equals(name))
        {
            Texture tex = obj as Texture;
            SetTexture(tex, name);
        }
        else
        {
            if (!_texName.Equals(_curTextureName))
            {
                _isLoading = true;
                AssetsLoadMgr.I.LoadAsync(_texName, callback, null);
            }
        }
    }

    /// <summary>
    /// A texture assigned directly, with no name, is kept. Otherwise the named texture is loaded.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if (string.IsNullOrEmpty(_texName) && null != texture)
        {
            return;
        }
        _RefreshTexture();
    }

    /// <summary>
    /// Three cases: a live render texture is released, a pending load has its callback removed, or
    /// a loaded texture is destroyed along with its callback.
    /// </summary>
    protected override void OnDestroy()
    {
        if (rtexture != null)
        {
            CloseRenderTexture();
        }
        else if (texture == null)
        {
            AssetsLoadMgr.I.RemoveCallBack(_texName, callback);
        }
        else
        {
            AssetsLoadMgr.I.RemoveCallBack(_texName, callback);
            AssetsLoadMgr.I.Destroy(texture);
        }

        base.OnDestroy();
    }

    /// <summary>
    /// 修复bug isRender 为false时 隐藏 图片消失后在组件enabled 时 生成 ui 上GUI元素偶尔为空的bug
    /// </summary>
    /// <param name="source"></param>
    public void Copy(RawImage source)
    {
        this.texture = source.texture;
        this.uvRect = source.uvRect;
        this.maskable = source.maskable;
        this.onCullStateChanged = source.onCullStateChanged;
        this.color = source.color;
        this.material = source.material;
        this.raycastTarget = source.raycastTarget;
        this.enabled = source.enabled;
    }
    /// <summary>
    /// 实时更新RenderTexture,requirment:摄像机必须开启
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public void ShowRenderTexture(GameObject camera, int width, int height, int depth, bool once)
    {
        if (CloseRt)
        {
            return;
        }
        if (camera != null && width > 0 && height > 0)
        {
            targetCamera = camera.GetComponent<Camera>();
            if (targetCamera != null)
            {
                if (rtexture == null)
                {
                    rtexture = new RenderTexture(width, height, depth, RenderTextureFormat.ARGB32);
                }
                if (rtexture != null)
                {
                    targetCamera.targetTexture = rtexture;
                    texture = rtexture;
                    if (once)
                    {
                        targetCamera.Render();
                        targetCamera.targetTexture = null;
                        targetCamera = null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// //关闭RenderTexture 释放资源
    /// </summary>
    public void CloseRenderTexture()
    {
        if (rtexture != null)
        {
            if (targetCamera != null)
            {
                targetCamera.targetTexture = null;
            }
            targetCamera = null;
            texture = null;
            rtexture.Release();
            Destroy(rtexture);
            rtexture = null;
        }
    }
    /// <summary>
    /// Clearing the vertex helper hides the graphic without disabling the component.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        if (isRender)
        {
            base.OnPopulateMesh(toFill);
        }
        else
        {
            toFill.Clear();
        }
    }
}

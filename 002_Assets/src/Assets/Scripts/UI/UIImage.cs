/*
 * Shows a UI image whose sprite is chosen by atlas name and sprite name and loaded through
 * AtlasLoadMgr with reference counting. The spriteInfo property, SetAtlas, SetAtlasName and
 * SetSpriteName store the names and call _RefreshSprite. _RefreshSprite releases an atlas whose
 * name no longer matches, requests the wanted one, and assigns the sprite once callback hands back
 * a matching atlas. A parallel path (overrideSpriteInfo, _RefreshOverrideSprite, overrideCallback)
 * drives overrideSprite the same way. Refreshes are skipped before Awake and after OnDestroy, and
 * Start runs the first one when no sprite is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/UIImage")]
public class UIImage : Image
{
    public delegate void OnSpriteLoadedHandler();

    /// <summary>
    /// Atlas backing the main sprite. A reference is added in Awake or SetAtlas and released
    /// through AtlasLoadMgr.Unload when the atlas changes or the component is destroyed.
    /// </summary>
    public UIAtlas _atlas;
    /// <summary>
    /// Atlas backing overrideSprite. It is assigned only by overrideCallback once the requested
    /// atlas arrives.
    /// </summary>
    UIAtlas _overrideAtlas;

    /// <summary>
    /// Together with isAwake, this gates both refresh methods. Names set before Awake are applied
    /// later by Start, and loads finishing after destruction are not applied.
    /// </summary>
    private bool isDestroy;// 表示已经调用过onDestroy
    private bool isAwake;

    private bool _gray = false;
    private Material mat;
    private Material defaultMat;

    /// <summary>
    /// Invoked by _RefreshSprite after it assigns a sprite from a loaded atlas. This happens on the
    /// callback's refresh, not when the load is only requested.
    /// </summary>
    public OnSpriteLoadedHandler SpriteLoadedHandler;

    [SerializeField]
    private SpriteInfo _spriteInfo = new SpriteInfo();
    private SpriteInfo _overrideSpriteInfo = new SpriteInfo();

    /// <summary>
    /// Set by SetNativeSize, so the native size is applied again each time _RefreshSprite assigns a
    /// sprite from a loaded atlas.
    /// </summary>
    private bool _isNativeSize = false; // 界面需要Native的图片等待加载完成后修改

    #region //变灰脚本使用的变量
    /// <summary>
    /// Written into the gray material's _GrayScale property when that material is created and
    /// whenever SetGrayScale is called.
    /// </summary>
    private float grayScale = 0.32f;
    #endregion

    /// <summary>
    /// When false, OnPopulateMesh emits no geometry. _RefreshSprite sets it back to true whenever
    /// it ends with a non-null sprite.
    /// </summary>
    public bool isRender = true;

    public SpriteInfo overrideSpriteInfo
    {
        // Copies the names into this component's own SpriteInfo instead of keeping the caller's
        // object. Null clears both names, which makes the refresh unload the override atlas and
        // clear overrideSprite. Identical names return without any refresh.
        set
        {
            if (value == null)
            {
                _overrideSpriteInfo._atlasName = null;
                _overrideSpriteInfo._spriteName = null;
                _RefreshOverrideSprite();
                return;
            }

            if (_overrideSpriteInfo._atlasName == value._atlasName && _overrideSpriteInfo._spriteName == value._spriteName)
            {
                return;
            }
            _overrideSpriteInfo._atlasName = value._atlasName;
            _overrideSpriteInfo._spriteName = value._spriteName;
            _RefreshOverrideSprite();
        }
    }
    public SpriteInfo spriteInfo
    {
        get
        {
            // An info with both names empty reads as null, so callers can treat it as having no
            // sprite.
            if (string.IsNullOrEmpty(_spriteInfo._atlasName) && string.IsNullOrEmpty(_spriteInfo._spriteName))
            {
                return null;
            }
            return _spriteInfo;
        }
        set
        {
            if (value == null)
            {
                _spriteInfo._atlasName = null;
                _spriteInfo._spriteName = null;
                _RefreshSprite();
                return;
            }
            if (_spriteInfo._atlasName == value._atlasName && _spriteInfo._spriteName == value._spriteName)
            {
                return;
            }
            _spriteInfo._atlasName = value._atlasName;
            _spriteInfo._spriteName = value._spriteName;
            _RefreshSprite();
        }
    }
    public bool Gray
    {
        // The first time gray is switched on, the current material is kept as defaultMat and a
        // material is built from the gray shader. If the shader is not found, mat stays null and
        // the material is left unchanged. Switching gray off restores defaultMat only when a gray
        // material was created.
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

    /// <summary>
    /// Adds references for atlases that were already assigned, either serialized or through
    /// SetAtlas before Awake, so that later Unload calls release a reference this component took.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        this.isAwake = true;
        if (null != _atlas)
        {
            AtlasLoadMgr.I.AddAssetRef(_atlas);
        }
        if (null != _overrideAtlas)
        {
            AtlasLoadMgr.I.AddAssetRef(_overrideAtlas);
        }
    }

    /// <summary>
    /// If the gray material does not exist yet, the value is stored and applied when Gray first
    /// creates it.
    /// </summary>
    public void SetGrayScale(float f)
    {
        this.grayScale = f;
        if (mat != null)
        {
            mat.SetFloat("_GrayScale", grayScale);
        }
    }

    public string GetAtlasName()
    {
        return _spriteInfo._atlasName;
    }
    public string GetSpriteName()
    {
        return _spriteInfo._spriteName;
    }
    //加载图集
    public void SetAtlas(UIAtlas atlas)
    {
        if (_atlas == atlas)
        {
            return;
        }

        if (isAwake && !isDestroy)
        {
            AtlasLoadMgr.I.Unload(_atlas);
            if (null != atlas)
            {
                AtlasLoadMgr.I.AddAssetRef(atlas);
            }
        }
        _atlas = atlas;

        if (null != _atlas)
        {
            _spriteInfo._atlasName = _atlas._name;
        }
        else
        {
            _spriteInfo._atlasName = null;
        }
        _RefreshSprite();
    }
    //加载图集
    public void SetAtlasName(string atlasName)
    {
        // The null check means a null name is never treated as unchanged. For example, with no
        // atlas name set, SetAtlasName(null) still refreshes, which unloads _atlas and clears the
        // sprite.
        if (_spriteInfo._atlasName != null && _spriteInfo._atlasName == atlasName)
        {
            return;
        }
        _spriteInfo._atlasName = atlasName;
        _RefreshSprite();
    }
    //加载图集里的图片
    public void SetSpriteName(string sprite)
    {
        // Only the sprite name changes, so if the atlas is already loaded the refresh picks the
        // new sprite from it without loading.
        if (_spriteInfo._spriteName != null && _spriteInfo._spriteName.Equals(sprite))
        {
            return;
        }
        _spriteInfo._spriteName = sprite;
        _RefreshSprite();
    }

    public void SetSpriteColor(Color c)
    {
        if (_spriteInfo != null)
        {
            this.color = c;
        }
    }
    /// <summary>
    /// The flag is set even when no sprite exists yet, so the resize happens after the atlas load
    /// completes.
    /// </summary>
    public override void SetNativeSize()
    {
        _isNativeSize = true;
        if (null != sprite)
        {
            base.SetNativeSize();
        }
    }
    /// <summary>
    /// Example: with names "A" and "x" and no atlas, the method calls Unload(null) and Load("A",
    /// callback) and leaves the sprite unchanged. When callback receives an atlas named "A", it
    /// sets _atlas and calls this method again. The names now match, so the sprite is picked,
    /// resized if needed, and SpriteLoadedHandler fires.
    /// </summary>
    private void _RefreshSprite()
    {
        if (!isAwake || isDestroy)
        {
            return;
        }
        if (string.IsNullOrEmpty(_spriteInfo._atlasName))
        {
            AtlasLoadMgr.I.Unload(_atlas);
            _atlas = null;
            this.sprite = null;
        }
        else
        {
            if (null == _atlas || _spriteInfo._atlasName != _atlas._name)
            {
                AtlasLoadMgr.I.Unload(_atlas);
                _atlas = null;
                AtlasLoadMgr.I.Load(_spriteInfo._atlasName, callback);
            }
            if (_atlas != null)
            {
                this.sprite = _atlas.GetSpriteByName(_spriteInfo._spriteName);
                if (_isNativeSize)
                {
                    this.SetNativeSize();
                }
                if (SpriteLoadedHandler != null)
                {
                    SpriteLoadedHandler();
                }
            }
        }
        // A cleared sprite skips this step, so isRender and the mesh stay as they were.
        if (null != this.sprite)
        {
            this.isRender = true;
            this.SetAllDirty();
        }
    }

    /// <summary>
    /// Mirrors _RefreshSprite for overrideSprite, which Image draws in place of sprite while it is
    /// set. It does not resize or invoke SpriteLoadedHandler.
    /// </summary>
    private void _RefreshOverrideSprite()
    {
        if (!isAwake || isDestroy)
        {
            return;
        }
        if (string.IsNullOrEmpty(_overrideSpriteInfo._atlasName))
        {
            AtlasLoadMgr.I.Unload(_overrideAtlas);
            _overrideAtlas = null;
            this.overrideSprite = null;
        }
        else
        {
            if (null == _overrideAtlas || _overrideSpriteInfo._atlasName != _overrideAtlas._name)
            {
                AtlasLoadMgr.I.Unload(_overrideAtlas);
                _overrideAtlas = null;
                AtlasLoadMgr.I.Load(_overrideSpriteInfo._atlasName, overrideCallback);
            }
            if (_overrideAtlas != null)
            {
                this.overrideSprite = _overrideAtlas.GetSpriteByName(_overrideSpriteInfo._spriteName);
            }
        }
        // This step is keyed on the override atlas being loaded, not on overrideSprite being
        // non-null.
        if (null != _overrideAtlas)
        {
            this.isRender = true;
            this.SetAllDirty();
        }
    }

    /// <summary>
    /// Keeps a delivered atlas only if it is still the requested one. For example, if "B" is
    /// requested before "A" arrives, "A" is passed to Unload and the later delivery of "B" is kept.
    /// </summary>
    void callback(UIAtlas atlas)
    {
        if (atlas._name == _spriteInfo._atlasName)
        {
            _atlas = atlas;
            _RefreshSprite();
        }
        else
        {
            AtlasLoadMgr.I.Unload(atlas);
        }
    }

    void overrideCallback(UIAtlas atlas)
    {
        if (atlas._name == _overrideSpriteInfo._atlasName)
        {
            _overrideAtlas = atlas;
            _RefreshOverrideSprite();
        }
        else
        {
            AtlasLoadMgr.I.Unload(atlas);
        }
    }

    /// <summary>
    /// An existing sprite, such as one assigned in the inspector, is left as is and no atlas load
    /// is started.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if (this.sprite == null)
        {
            _RefreshSprite();
        }
    }

    /// <summary>
    /// 修复bug isRender 为false时 隐藏 图片消失后在组件enabled 时 生成 ui 上GUI元素偶尔为空的bug
    /// </summary>
    /// <param name="source"></param>
    public void Copy(UnityEngine.UI.Image source)
    {
        this.alphaHitTestMinimumThreshold = source.alphaHitTestMinimumThreshold;
        this.fillAmount = source.fillAmount;
        this.fillCenter = source.fillCenter;
        this.fillClockwise = source.fillClockwise;
        this.fillMethod = source.fillMethod;
        this.fillOrigin = source.fillOrigin;
        this.material = source.material;
        this.overrideSprite = source.overrideSprite;
        this.preserveAspect = source.preserveAspect;
        this.sprite = source.sprite;
        this.type = source.type;
        this.maskable = source.maskable;
        this.onCullStateChanged = source.onCullStateChanged;
        this.color = source.color;
        this.material = source.material;
        this.raycastTarget = source.raycastTarget;
        this.enabled = source.enabled;
    }

    /// <summary>
    /// isDestroy is set first so that refreshes triggered during teardown return early. Without a
    /// loaded atlas a load may still be pending, so its callback is removed from the manager
    /// instead.
    /// </summary>
    protected override void OnDestroy()
    {
        this.isDestroy = true;
        if (null != _atlas)
        {
            AtlasLoadMgr.I.Unload(_atlas);
        }
        else
        {
            AtlasLoadMgr.I.RemoveAtlasCallback(_spriteInfo._atlasName, callback);
        }
        _atlas = null;
        if (null != _overrideAtlas)
        {
            AtlasLoadMgr.I.Unload(_overrideAtlas);
        }
        else
        {
            AtlasLoadMgr.I.RemoveAtlasCallback(_overrideSpriteInfo._atlasName, overrideCallback);
        }
        _overrideAtlas = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Clearing the vertex helper hides the image while the component stays enabled.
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

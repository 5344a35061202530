/*
 * Drives a SpriteRenderer on the same GameObject from an atlas name and a sprite name, loading
 * atlases through AtlasLoadMgr. The spriteInfo property and the Set methods store names and call
 * _RefreshSprite, which releases a mismatched atlas, requests the wanted one, and assigns the
 * sprite when callback returns a matching atlas. Refreshes do nothing before Awake or after
 * OnDestroy, and Start performs the first one if the renderer has no sprite. Enabling or disabling
 * this component enables or disables the renderer.
 */
using System;
using UnityEngine;
[RequireComponent(typeof(SpriteRenderer))]
public class UISpriteRenderer : MonoBehaviour
{
    /// <summary>
    /// Handlers receive this component as the argument.
    /// </summary>
    public delegate void OnSpriteLoadedHandler(object obj);

    UIAtlas _atlas;

    private bool isDestroy;// 表示已经调用过onDestroy
    private bool isAwake;

    public OnSpriteLoadedHandler SpriteLoadedHandler;
    [SerializeField]
    private SpriteInfo _spriteInfo = new SpriteInfo();

    public SpriteRenderer __spriteRdr;
    /// <summary>
    /// Resolves the renderer lazily from the same GameObject on first use, unless the public field
    /// was assigned first.
    /// </summary>
    public SpriteRenderer _spriteRdr
    {
        get
        {
            if (__spriteRdr == null)
            {
                __spriteRdr = GetComponent<SpriteRenderer>();
            }
            return __spriteRdr;
        }
        set
        {
            __spriteRdr = value;
        }
    }

    /// <summary>
    /// Adds the reference for an atlas given to SetAtlas before Awake, since SetAtlas only counts
    /// references after Awake.
    /// </summary>
    public void Awake()
    {
        this.isAwake = true;
        if (null != _atlas)
        {
            AtlasLoadMgr.I.AddAssetRef(_atlas);
        }
    }
    /// <summary>
    /// Keeps the renderer's enabled state in step with this component's.
    /// </summary>
    public void OnEnable()
    {
        _spriteRdr.enabled = true;
    }
    public void OnDisable()
    {
        _spriteRdr.enabled = false;
    }

    public Color color
    {
        get { return _spriteRdr.color; }
        set { _spriteRdr.color = value; }
    }

    public string sortingLayerName
    {
        get { return _spriteRdr.sortingLayerName; }
        set { _spriteRdr.sortingLayerName = value; }
    }
    public int sortingOrder
    {
        get { return _spriteRdr.sortingOrder; }
        set { _spriteRdr.sortingOrder = value; }
    }
    public SpriteInfo spriteInfo
    {
        get
        {
            if (string.IsNullOrEmpty(_spriteInfo._atlasName) && string.IsNullOrEmpty(_spriteInfo._spriteName))
            {
                return null;
            }
            return _spriteInfo;
        }
        // Stores copies of the names rather than the caller's object. Null clears both names and
        // unloads the atlas, and unchanged names do nothing.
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

    public UIAtlas GetAtlas()
    {
        return _atlas;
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
            AtlasLoadMgr.I.AddAssetRef(atlas);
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
        if (_spriteInfo._spriteName != null && _spriteInfo._spriteName.Equals(sprite))
        {
            return;
        }
        _spriteInfo._spriteName = sprite;
        _RefreshSprite();
    }

    /// <summary>
    /// Unlike the image version, SpriteLoadedHandler fires on every refresh with a non-empty atlas
    /// name, even while the atlas is still loading. For an unloaded atlas it therefore fires once
    /// before the sprite is set and again after callback supplies the atlas.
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
            _spriteRdr.sprite = null;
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
                _spriteRdr.sprite = _atlas.GetSpriteByName(_spriteInfo._spriteName);
            }
            if (SpriteLoadedHandler != null)
            {
                SpriteLoadedHandler(this);
            }
        }
    }

    /// <summary>
    /// An atlas whose name no longer matches the requested one is passed back to Unload instead of
    /// being used.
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

    /// <summary>
    /// Leaves a sprite already on the renderer untouched.
    /// </summary>
    protected void Start()
    {
        if (_spriteRdr.sprite == null)
        {
            _RefreshSprite();
        }
    }

    /// <summary>
    /// If no atlas was loaded, a request may still be outstanding, so its callback is removed.
    /// </summary>
    protected void OnDestroy()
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
    }
}

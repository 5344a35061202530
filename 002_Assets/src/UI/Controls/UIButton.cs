/*
 * Adds sprite-swap images to a Unity button, loading each atlas by name through AtlasLoadMgr
 * instead of holding sprites directly. There are three slots: disabled, highlighted and pressed.
 * Each slot's refresh method releases an outdated atlas and asks for the named one. The matching
 * load callback stores the atlas, runs the refresh again to pick the sprite, and pushes the shared
 * newSpriteState onto the button. Awake, the refreshes and OnDestroy keep each slot's atlas
 * reference balanced: a reference is added for a preassigned atlas, released when the atlas
 * changes, and released or its pending callback removed on destroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Sprites;

/// <summary>
/// [Serializable] lets Unity store this sprite/atlas name pair in the component's serialized data.
/// </summary>
[Serializable]
public class SpriteInfo
{
    public string _spriteName;
    public string _atlasName;
}

public class SpriteButtonInfo : SpriteInfo
{
    /// <summary>
    /// When not null, this atlas holds a reference through AtlasLoadMgr. That reference is released
    /// by Unload in the refresh methods or in OnDestroy.
    /// </summary>
    public UIAtlas _atlas;
}

public class UIButton : Button
{
    public SpriteButtonInfo disabledSpriteInfo = new SpriteButtonInfo();
    public SpriteButtonInfo highlightedSpriteInfo = new SpriteButtonInfo();
    public SpriteButtonInfo pressedSpriteInfo = new SpriteButtonInfo();

    /// <summary>
    /// Working copy filled by the three refresh methods and assigned to spriteState as a whole.
    /// SpriteState is a struct, so editing the button's property field by field would only change a
    /// copy.
    /// </summary>
    SpriteState newSpriteState;

    /// <summary>
    /// Empty atlas name clears the slot and releases its atlas. Otherwise it ensures the named
    /// atlas is loaded or requested, and sets the sprite once the atlas is present. The highlighted
    /// and pressed refreshes follow the same steps for their slots.
    /// </summary>
    void _RefreshDisabledSprite()
    {
        if (string.IsNullOrEmpty(disabledSpriteInfo._atlasName))
        {
            AtlasLoadMgr.I.Unload(disabledSpriteInfo._atlas);
            disabledSpriteInfo._atlas = null;
            newSpriteState.disabledSprite = null;
        }
        else
        {
            // A missing atlas or one whose name differs from _atlasName is released first, so the
            // old reference is not kept while the new atlas is requested.
            if (null == disabledSpriteInfo._atlas || !disabledSpriteInfo._atlasName.Equals(disabledSpriteInfo._atlas.name))
            {
                AtlasLoadMgr.I.Unload(disabledSpriteInfo._atlas);
                disabledSpriteInfo._atlas = null;
                AtlasLoadMgr.I.Load(disabledSpriteInfo._atlasName, OnLoadedDisabledSprite);
            }

            // Right after a Load request _atlas is null here, so the sprite is usually set on the
            // later call made from OnLoadedDisabledSprite.
            if (disabledSpriteInfo._atlas != null)
            {
                newSpriteState.disabledSprite = disabledSpriteInfo._atlas.GetSpriteByName(disabledSpriteInfo._spriteName);
            }
        }
    }

    /// <summary>
    /// The name check drops loads that are no longer wanted because _atlasName changed while
    /// loading. A matching atlas is stored, the refresh then finds it and looks up the sprite, and
    /// the whole state is applied to the button.
    /// </summary>
    void OnLoadedDisabledSprite(UIAtlas atlas)
    {
        if (atlas._name == disabledSpriteInfo._atlasName)
        {
            disabledSpriteInfo._atlas = atlas;
            _RefreshDisabledSprite();
            spriteState = newSpriteState;
        }
        else
        {
            // A loaded atlas that is not kept must still be unloaded, or its reference would stay
            // counted.
            AtlasLoadMgr.I.Unload(atlas);
        }
    }

    void _RefreshHighlightedSprite()
    {
        if (string.IsNullOrEmpty(highlightedSpriteInfo._atlasName))
        {
            AtlasLoadMgr.I.Unload(highlightedSpriteInfo._atlas);
            highlightedSpriteInfo._atlas = null;
            newSpriteState.highlightedSprite = null;
        }
        else
        {
            if (null == highlightedSpriteInfo._atlas || !highlightedSpriteInfo._atlasName.Equals(highlightedSpriteInfo._atlas.name))
            {
                AtlasLoadMgr.I.Unload(highlightedSpriteInfo._atlas);
                highlightedSpriteInfo._atlas = null;

                AtlasLoadMgr.I.Load(highlightedSpriteInfo._atlasName, OnLoadedHighlightedSprite);
            }
            if (highlightedSpriteInfo._atlas != null)
            {
                newSpriteState.highlightedSprite = highlightedSpriteInfo._atlas.GetSpriteByName(highlightedSpriteInfo._spriteName);
            }
        }
    }

    void OnLoadedHighlightedSprite(UIAtlas atlas)
    {
        if (atlas._name == highlightedSpriteInfo._atlasName)
        {
            highlightedSpriteInfo._atlas = atlas;
            _RefreshHighlightedSprite();
            spriteState = newSpriteState;
        }
        else
        {
            AtlasLoadMgr.I.Unload(atlas);
        }
    }

    void _RefreshPressedSprite()
    {
        if (string.IsNullOrEmpty(pressedSpriteInfo._atlasName))
        {
            AtlasLoadMgr.I.Unload(pressedSpriteInfo._atlas);
            pressedSpriteInfo._atlas = null;
            newSpriteState.pressedSprite = null;
        }
        else
        {
            if (null == pressedSpriteInfo._atlas || !pressedSpriteInfo._atlasName.Equals(pressedSpriteInfo._atlas.name))
            {
                AtlasLoadMgr.I.Unload(pressedSpriteInfo._atlas);
                pressedSpriteInfo._atlas = null;

                AtlasLoadMgr.I.Load(pressedSpriteInfo._atlasName, OnLoadedPressedSprite);
            }

            if (pressedSpriteInfo._atlas != null)
            {
                newSpriteState.pressedSprite = pressedSpriteInfo._atlas.GetSpriteByName(pressedSpriteInfo._spriteName);
            }
        }
    }

    void OnLoadedPressedSprite(UIAtlas atlas)
    {
        if (atlas._name == pressedSpriteInfo._atlasName)
        {
            pressedSpriteInfo._atlas = atlas;
            _RefreshPressedSprite();
            spriteState = newSpriteState;
        }
        else
        {
            AtlasLoadMgr.I.Unload(atlas);
        }
    }

    /// <summary>
    /// Atlases already assigned before Start get a reference here, which balances the Unload calls
    /// the refresh methods and OnDestroy later make on them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (null != disabledSpriteInfo._atlas)
        {
            AtlasLoadMgr.I.AddAssetRef(disabledSpriteInfo._atlas);
        }
        if (null != highlightedSpriteInfo._atlas)
        {
            AtlasLoadMgr.I.AddAssetRef(highlightedSpriteInfo._atlas);
        }
        if (null != pressedSpriteInfo._atlas)
        {
            AtlasLoadMgr.I.AddAssetRef(pressedSpriteInfo._atlas);
        }
    }

    protected override void Start()
    {
        base.Start();
        // Only SpriteSwap buttons load atlases. Starting from a fresh SpriteState discards sprites
        // set on the component, so any slot whose atlas is still loading shows no sprite until its
        // callback runs.
        if (transition == Transition.SpriteSwap)
        {
            this.newSpriteState = new SpriteState();
            _RefreshDisabledSprite();
            _RefreshHighlightedSprite();
            _RefreshPressedSprite();
            spriteState = newSpriteState;
        }
    }

    /// <summary>
    /// For each slot, a loaded atlas is released. Without one, a load may still be pending, so the
    /// callback registered under that name is removed and cannot reach this destroyed button.
    /// </summary>
    protected override void OnDestroy()
    {
        if (disabledSpriteInfo._atlas != null)
        {
            AtlasLoadMgr.I.Unload(disabledSpriteInfo._atlas);
        }
        else
        {
            AtlasLoadMgr.I.RemoveAtlasCallback(disabledSpriteInfo._atlasName, OnLoadedDisabledSprite);
        }
        disabledSpriteInfo._atlas = null;

        if (highlightedSpriteInfo._atlas != null)
        {
            AtlasLoadMgr.I.Unload(highlightedSpriteInfo._atlas);
        }
        else
        {
            AtlasLoadMgr.I.RemoveAtlasCallback(highlightedSpriteInfo._atlasName, OnLoadedHighlightedSprite);
        }
        highlightedSpriteInfo._atlas = null;

        if (pressedSpriteInfo._atlas != null)
        {
            AtlasLoadMgr.I.Unload(pressedSpriteInfo._atlas);
        }
        else
        {
            AtlasLoadMgr.I.RemoveAtlasCallback(pressedSpriteInfo._atlasName, OnLoadedPressedSprite);
        }
        pressedSpriteInfo._atlas = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Copies the Button settings by plain assignment, so reference values are shared rather than
    /// cloned. For example, both buttons then hold the same onClick event object. The three
    /// SpriteButtonInfo fields are not copied.
    /// </summary>
    public void Copy(Button source)
    {
        this.onClick = source.onClick;
        this.animationTriggers = source.animationTriggers;
        this.colors = source.colors;
        this.image = source.image;
        this.interactable = source.interactable;
        this.navigation = source.navigation;
        this.spriteState = source.spriteState;
        this.targetGraphic = source.targetGraphic;
        this.transition = source.transition;
        this.enabled = source.enabled;
    }
}

/*
 * Sets a UIImage's sprite for the language held in the shared static Lang, once in Start.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

[System.Serializable]
public class LanguageSprites{
    public SpriteInfo 简中版署;
}

public class LanguageImage : MonoBehaviour {
    public static Language Lang = Language.简中版署;

    public LanguageSprites Images;
    public bool NativeSize = true;

    void Start() {
        var img = GetComponent<UIImage>();
        if (img != null) {
            // 简中 leaves the sprite as set and skips resizing; any other value keeps the sprite but
            // still resizes it.
            switch (Lang) {
                case Language.简中版署:
                    img.spriteInfo = Images.简中版署;
                    break;
                case Language.简中:
                    return;
            }
            if (NativeSize) {
                img.SetNativeSize();
            }
        }
    }
}

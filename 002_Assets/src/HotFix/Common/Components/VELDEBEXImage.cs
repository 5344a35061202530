/*
 * Image subclass adding a method that assigns its sprite info.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VELDEBEXImage : UIImage
{
    public void SetSprite(SpriteInfo mSprite)
    {
        spriteInfo = mSprite;
    }
}

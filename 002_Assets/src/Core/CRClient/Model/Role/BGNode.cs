/*
 * Renders the scene background behind views: a sprite (BgFore), optional effect prefabs and a
 * Live2D role. Background changes either swap the sprite in place or, with AnimEnabled, build a
 * fresh sprite object that fades in over the old one, which is then destroyed. PushBg and PopBg
 * pick the image through UimoduleConfig.SetUIBg and hide the Live2D role. Because NewBg replaces
 * the BgFore reference, every later call acts on the newest sprite object.
 */
using Anim;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

/*
    背景节点，根据Stage渲染整个场景
*/

public class BGNode : ViewController
{
    public Camera Camera;

    // BgFore
    public UISpriteRenderer BgFore;

    // Live2d
    public AVG.Live2DRole Live2D;

    public bool AnimEnabled = true;

    public void Print()
    {
        Utils.Log(string.Format("layer:{0},order:{1}({2})", 
            LayerMask.LayerToName(BgFore.gameObject.layer), 
            BgFore._spriteRdr.sortingLayerName,
            BgFore._spriteRdr.sortingOrder));
    }

    // 准备背景
    void NewBg()
    {
        // Keep the old object locally, since BgFore is reassigned below and the fade callback must
        // still reach the old object to destroy it.
        var backobject = BgFore.gameObject;

        // 将原来的背景位置往Z轴深处移动
        backobject.transform.localPosition = new Vector3(0,0,1);

        // 新建渲染背景
        var fadeInObject = new GameObject("BGFore");
        fadeInObject.layer = LayerMask.NameToLayer("BG");
        fadeInObject.transform.SetParent(this.transform);
        // First sibling keeps the background ahead of effect prefabs and Live2D children that
        // share this transform.
        fadeInObject.transform.SetAsFirstSibling();
        fadeInObject.transform.localScale = new Vector3(100, 100, 1);
        fadeInObject.transform.localPosition = Vector3.zero;
        var spriteRender = fadeInObject.AddComponent<SpriteRenderer>();
        spriteRender.sortingLayerName = "BG";
        BgFore = fadeInObject.GetOrAddComponent<UISpriteRenderer>();
        BgFore.SetActiveEx(true);
        // Starts fully transparent so the FadeTo below can bring alpha from 0 to 1.
        BgFore.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);

        // 渐变显示
        var interpolation = Anim.Action.AddAction<FadeTo>(BgFore);
        interpolation.End = 1;
        // The fade lasts 0.1 seconds; the old background is destroyed only when it finishes.
        interpolation.Duration = 0.1f;
        interpolation.ReleaseType = ReleaseType.ReleaseAction;
        interpolation.OnFinished.AddListener( () =>
        {
            // 删除旧背景图
            GameObject.Destroy(backobject);
        });
    }

    // 设置背景
    public void PushBg(string viewName)
    {
        if (AnimEnabled)
        {
            NewBg();
        } else
        {
            // Without animation the current sprite is reused and forced opaque, in case an earlier
            // fade left it transparent.
            BgFore.SetActiveEx(true);
            BgFore.GetComponent<SpriteRenderer>().color = Color.white;
        }

        // 处理背景切换
        UimoduleConfig.SetUIBg(BgFore, viewName);

        // Live2d 消失
        HideLive2d();
    }

    public void PopBg(string viewName)
    {
        // The check is an exact type match, so in an AVGScene a pop leaves background and Live2D
        // untouched; subclasses are not caught.
        if (Navigation.GetType() == typeof(AVGScene))
            return;

        // Live2d 消失
        HideLive2d();

        // 处理背景切换
        if (AnimEnabled)
        {
            NewBg();
		} else {
            BgFore.SetActiveEx(true);
            BgFore.GetComponent<SpriteRenderer>().color = Color.white;
        }

        UimoduleConfig.SetUIBg(BgFore, viewName);
    }

    public void SetBgImage(string path,string def = "")
    {
        BgFore.SetActiveEx(true);
        // Clears any children under the sprite before the new image loads asynchronously.
        BgFore.transform.RemoveAllChildren();
        Loader.SetSpriteAsync(BgFore, path,def);
        BgFore.GetComponent<SpriteRenderer>().sortingLayerName = "BG";
    }

    public void AddPrefab(string path,Callback_Object cb)
    {
        // The prefab is parented to this node, not to BgFore, so hiding BgFore lets the effect
        // stand in for the background.
        BgFore.SetActiveEx(false);
        Loader.LoadPrefab("Effects/" + path, transform, cb);
    }


    public void SetBgColor(Color color)
    {
        BgFore.color = color;
    }

    public void SetLive2d(RoleModel role, float posX, bool touchEnabled = true)
    {
        if (role == null)
        {
            Live2D.RemoveLive2D();
            return;
        }

        // A null role removes the Live2D model rather than hiding it.
        SetLive2d(role.skin, role.star, posX, touchEnabled);
    }

    public void SetLive2d(SkinConfig skin, int star, float posX, bool touchEnabled = true, string orderL = "BG" , int orderI = 1)
    {
        if (skin == null)
        {
            Live2D.RemoveLive2D();
            return;
        }

        // Activation and sort order are applied only in the load callback, while touch and
        // position below take effect at once.
        skin.UpdateLive2D(Live2D, star, (GameObject ret) =>
        {
            Live2D.SetActiveEx(true);
            Live2D.SetOrder(orderL, orderI);
        });
        Live2D.SetTouchEnabled(touchEnabled);
        Live2D.transform.localPosition = new Vector3(posX, 0, 0);
    }

    public void SetLive2d(EnemyInfoConfig enemy, float posX, bool touchEnabled = true, string orderL = "BG", int orderI = 1)
    {
        if (enemy == null)
        {
            Live2D.RemoveLive2D();
            return;
        }

        // Enemies always load with star 0.
        enemy.UpdateLive2D(Live2D, 0, (GameObject ret) =>
        {
            Live2D.SetActiveEx(true);
            Live2D.SetOrder(orderL, orderI);
        });
        Live2D.SetTouchEnabled(touchEnabled);
        Live2D.transform.localPosition = new Vector3(posX, 0, 0);
    }

    public void HideLive2d()
    {
        Live2D.SetActiveEx(false);
    }
}

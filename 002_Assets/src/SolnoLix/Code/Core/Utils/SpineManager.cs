using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using LitJson;
using DG.Tweening;
using Spine;

public class SpineManager : MonoBehaviour
{
    /// <summary>
    /// Path templates that GetSpinePath and GetSpineMaterialPath fill with the spine name in both
    /// slots.
    /// </summary>
    static private string extension = "Spine/{0}/{1}_SkeletonData";
    static private string extensionMat = "Spine/{0}/{1}_Material";

    static SpineManager _instance;
    /// <summary>
    /// Created on first access as a GameObject that survives scene loads; its Update is what drains
    /// AutoShows.
    /// </summary>
    public static SpineManager I
    {
        get
        {
            if (_instance == null)
            {
                GameObject goBehav = new GameObject("SpineManager");
                _instance = goBehav.AddComponent<SpineManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Loaded spine objects waiting to be activated; an entry can be null if its object was
    /// destroyed before its turn.
    /// </summary>
    public LinkedList<GameObject> AutoShows = new LinkedList<GameObject>();
    void Update()
    {
        // Activates at most one queued object per frame, spreading the cost of showing several
        // spines. A destroyed entry is dropped without activation.
        if (AutoShows.Count > 0)
        {
            if (AutoShows.First.Value!=null)
                AutoShows.First.Value.SetActiveEx(true);
            AutoShows.RemoveFirst();
        }
    }

    /// <summary>
    /// Loads the data asset and material for spineName, falling back to those under "001" when the
    /// data is missing. Example: "hero" loads Spine/hero/hero_SkeletonData and
    /// Spine/hero/hero_Material. The starting animation is defaultAni if the skeleton has it, else
    /// its first animation. The result is initialized, looping and inactive, and the caller
    /// activates and parents it.
    /// </summary>
    public static SkeletonGraphic MakeSpineGraphic(string spineName, string defaultAni)
    {
        SkeletonGraphic skeletonGraphic = Instantiate(Resources.Load<GameObject>("Prefabs/Common/SpinePrefab")).GetComponent<SkeletonGraphic>();
        SkeletonDataAsset skeletonDataAsset = Resources.Load<SkeletonDataAsset>(GetSpinePath(spineName));
        Material mat = Resources.Load<Material>(GetSpineMaterialPath(spineName));
        if (skeletonDataAsset == null)
        {
            skeletonDataAsset = Resources.Load<SkeletonDataAsset>(GetSpinePath("001"));
            mat = Resources.Load<Material>(GetSpineMaterialPath("001"));
        }
        skeletonGraphic.material = mat;
        skeletonGraphic.skeletonDataAsset = skeletonDataAsset;
        if(skeletonDataAsset.GetAnimationStateData().SkeletonData.FindAnimation(defaultAni) !=null) {
            skeletonGraphic.startingAnimation = defaultAni;
        } else {
            skeletonGraphic.startingAnimation = skeletonDataAsset.GetAnimationStateData().SkeletonData.Animations.Items[0].Name;
        }
        skeletonGraphic.initialSkinName = String.Empty;
        skeletonGraphic.startingLoop = true;
        skeletonGraphic.Initialize(true);
        skeletonGraphic.SetActiveEx(false);
        return skeletonGraphic;
    }
    /// <summary>
    /// Same flow as MakeSpineGraphic for a SkeletonAnimation. The material goes on the
    /// MeshRenderer, and a non-empty skin becomes the initial skin before Initialize.
    /// </summary>
    public static SkeletonAnimation MakeSpineAnimation(string spineName, string defaultAni, string skin = "")
    {
        SkeletonAnimation skeletonAnimation = Instantiate(Resources.Load<GameObject>("Prefabs/Common/SpineAnimationPrefab")).GetComponent<SkeletonAnimation>();
        SkeletonDataAsset skeletonDataAsset = Resources.Load<SkeletonDataAsset>(GetSpinePath(spineName));
        Material mat = Resources.Load<Material>(GetSpineMaterialPath(spineName));
        if (skeletonDataAsset == null)
        {
            skeletonDataAsset = Resources.Load<SkeletonDataAsset>(GetSpinePath("001"));
            mat = Resources.Load<Material>(GetSpineMaterialPath("001"));
        }
        skeletonAnimation.GetComponent<MeshRenderer>().material = mat;
        skeletonAnimation.skeletonDataAsset = skeletonDataAsset;
        if (skeletonDataAsset.GetAnimationStateData().SkeletonData.FindAnimation(defaultAni) != null)
        {
            skeletonAnimation.AnimationName = defaultAni;
        }
        else
        {
            skeletonAnimation.AnimationName = skeletonDataAsset.GetAnimationStateData().SkeletonData.Animations.Items[0].Name;
        }
        if (skin != string.Empty)
        {
            skeletonAnimation.initialSkinName = skin;
        }
        skeletonAnimation.loop = true;
        skeletonAnimation.Initialize(true);
        skeletonAnimation.SetActiveEx(false);
        return skeletonAnimation;
    }

    /// <summary>
    /// Deferred through AppBootStrap's delay-tick call, so the prefab load starts later rather than
    /// inside the caller. The loaded Spine/{name}/{name}_SkeletonGraphic object gets its starting
    /// animation, skin and loop while inactive, then is queued in AutoShows. cb receives it before
    /// Update shows it.
    /// </summary>
    private static void LoadSpine(string spineName, string defaultAni, string skin = "", Transform parent = null, bool loop = true, Callback_Prefab cb = null)
    {
        System.Action loadSpine = () => {
            Loader.LoadPrefab(string.Format("Spine/{0}/{0}_SkeletonGraphic", spineName), parent, (ret) => {
                GameObject prefab = ret as GameObject;
                SkeletonGraphic skeletonGraphic = prefab.GetComponent<SkeletonGraphic>();
                skeletonGraphic.startingAnimation = defaultAni;
                skeletonGraphic.initialSkinName = skin;
                skeletonGraphic.startingLoop = loop;
                prefab.SetActiveEx(false);
                I.AutoShows.AddLast(prefab);

                if (cb != null)
                    cb(prefab);
            });
        };

        AppBootStrap.Instance.AddDelayTickCall(loadSpine);
    }

    /// <summary>
    /// Unlike LoadSpine, this starts the load at once. A skin is applied to the skeleton directly
    /// rather than set as the initial skin.
    /// </summary>
    private static void LoadSpineAnim(string spineName, string defaultAni, string skin = "", Transform parent = null, bool loop = true, Callback_Prefab cb = null)
    {
        Loader.LoadPrefab(string.Format("Spine/{0}/{0}_SkeletonAnimation", spineName), parent, (ret) => {
            GameObject prefab = ret as GameObject;
            SkeletonAnimation skeletonAnimation = prefab.GetComponent<SkeletonAnimation>();
            skeletonAnimation.AnimationName = defaultAni;
            if (skin != string.Empty)
            {
                skeletonAnimation.skeleton.SetSkin(skin);
            }
            skeletonAnimation.loop = loop;
            prefab.SetActiveEx(false);
            I.AutoShows.AddLast(prefab);

            if (cb != null)
                cb(prefab);
        });
    }
    /// <summary>
    /// parent.name doubles as a state marker. If it equals spineName, a load is in flight, so the
    /// call returns without invoking cb. If it equals spineName+"_Loaded", the existing child is
    /// reused. Example: parent "Slot" called with "hero" is renamed "hero", then "hero_Loaded" when
    /// the load finishes; a later call with "hero" only changes animation and skin.
    /// </summary>
    public static void SetSpineGraphic(Transform parent, string spineName, string defaultAni, string skin = "", bool loop = true, Callback_Prefab cb = null)
    {
        Utils.Log("SetSpineGraphic " + spineName + " " + defaultAni + " " + skin);
        if (parent.name == spineName) return;
        
        else if (parent.name == spineName + "_Loaded")
        {
            // Reuses the first child, initializing it if its AnimationState is not built yet, and
            // plays defaultAni on track 0.
            if (parent.childCount > 0)
            {
                Transform child = parent.GetChild(0);
                SkeletonGraphic skeletonGraphic = child.GetComponent<SkeletonGraphic>();
                if (skeletonGraphic.AnimationState == null) skeletonGraphic.Initialize(true);

                skeletonGraphic.AnimationState.SetAnimation(0, defaultAni, loop);
                if (skin != string.Empty)
                {
                    skeletonGraphic.Skeleton.SetSkin(skin);
                }

                if (cb != null)
                    cb(skeletonGraphic.gameObject);
            }
            else
            {
                
                // Marked loaded but with no child, so load again into the same parent without
                // clearing.
                parent.name = spineName;
                LoadSpine(spineName, defaultAni, skin, parent, loop, ret => {
                    
                    Utils.Log("SetSpineGraphicCallback1 " + spineName + " " + defaultAni + " " + skin);
                    parent.name = spineName + "_Loaded";

                    if (cb != null)
                        cb(ret);
                });
            }
        }
        else
        {
            
            // A different or unmarked spine: old children are removed first, so GetChild(0) later
            // finds the new one.
            parent.RemoveAllChildren();
            parent.name = spineName;
            LoadSpine(spineName, defaultAni, skin, parent, loop, ret => {
                Utils.Log("SetSpineGraphicCallback2 " + spineName + " " + defaultAni + " " + skin);
                parent.name = spineName + "_Loaded";

                if (cb != null)
                    cb(ret);
            });
        }
    }

    /// <summary>
    /// Mirrors SetSpineGraphic for SkeletonAnimation children, with the same parent-name states but
    /// loading through LoadSpineAnim.
    /// </summary>
    public static void SetSpineAnim(Transform parent, string spineName, string defaultAni, string skin = "", bool loop = true, Callback_Prefab cb = null)
    {
        if (parent.name == spineName) return;

        else if (parent.name == spineName + "_Loaded")
        {
            if (parent.childCount > 0)
            {
                Transform child = parent.GetChild(0);
                SkeletonAnimation skeletonAnimation = child.GetComponent<SkeletonAnimation>();
                if (skeletonAnimation.AnimationState == null) skeletonAnimation.Initialize(true);
                skeletonAnimation.AnimationState.SetAnimation(0, defaultAni, loop);
                if (skin != string.Empty)
                {
                    skeletonAnimation.Skeleton.SetSkin(skin);
                }

                if (cb != null)
                    cb(skeletonAnimation.gameObject);
            }
            else
            {
                parent.name = spineName;
                
                LoadSpineAnim(spineName, defaultAni, skin, parent, loop, ret => {
                    parent.name = spineName + "_Loaded";

                    if (cb != null)
                        cb(ret);
                });
            }
        }
        else
        {
            parent.RemoveAllChildren();
            parent.name = spineName;

            LoadSpineAnim(spineName, defaultAni, skin, parent, loop, ret => {
                parent.name = spineName + "_Loaded";

                if (cb != null)
                    cb(ret);
            });
        }
    }

    /// <summary>
    /// Synchronous variant: instantiates the prefab under par via Loader.GetViewPrefab, applies
    /// animation, optional skin and loop, and initializes it before returning.
    /// </summary>
    public static SkeletonAnimation GetSpineAnimation(string spineName,Transform par,string defaultAni, string skin = "", bool loop = true)
    {
        GameObject obj = Loader.GetViewPrefab(string.Format("Spine/{0}/{0}_SkeletonAnimation", spineName), par);
        SkeletonAnimation skeletonAnimation = obj.GetComponent<SkeletonAnimation>();
        skeletonAnimation.AnimationName = defaultAni;
        if (skin != string.Empty)
        {
            skeletonAnimation.initialSkinName = skin;
        }
        skeletonAnimation.loop = loop;
        skeletonAnimation.Initialize(true);
        return skeletonAnimation;
    }
    

    /// <summary>
    /// Resolves a '/'-separated path of bone names starting from the root; each segment is matched
    /// among the direct children of the previous bone. Empty segments are skipped, and a missing
    /// segment logs an error and returns null. A leading '&amp;' looks up the whole rest of the
    /// name among the root's children, then continues from that bone's first child. Example:
    /// "&amp;arm" returns arm's first child, and "arm/hand" returns hand under arm.
    /// </summary>
    public static Bone FindBone(SkeletonAnimation spine, string name)
    {
        Bone result = spine.Skeleton.RootBone;
        if (name.IndexOf("&") == 0)
        {
            Bone b = FindBone(result, name.Substring(1));
            // An unmatched '&' name logs and falls back to the root bone rather than null.
            if (b == null)
            {
                Utils.LogError("找不到骨骼" + name);
                return result;
            }
            result = b;
            foreach (var item in b.Children)
            {
                name = item.Data.Name;
                break;
            }
        }
        string[] str = name.Split('/');
        foreach (var item in str)
        {
            if (item == string.Empty)
                continue;
            result = FindBone(result, item);
            if (result == null)
            {
                Utils.LogError("找不到骨骼" + name);
                return null;
            }
        }
        return result;
    }

    /// <summary>
    /// Same lookup for SkeletonGraphic, but a missing segment throws instead of returning null.
    /// Empty segments are not skipped here, so a doubled, leading or trailing '/' throws.
    /// </summary>
    public static Bone FindBone(SkeletonGraphic spine, string name)
    {
        Bone result = spine.Skeleton.RootBone;
        if (name.IndexOf("&") == 0)
        {
            Bone b = FindBone(result, name.Substring(1));
            result = b;
            foreach (var item in b.Children)
            {
                name = item.Data.Name;
                break;
            }
        }
        string[] str = name.Split('/');
        foreach (var item in str)
        {
            result = FindBone(result, item);
            if (result == null)
                throw new Exception("#ES1612790#" + name);
        }
        return result;
    }

    /// <summary>
    /// Searches only direct children, comparing each bone's ToString() with name; returns null when
    /// none matches.
    /// </summary>
    static Bone FindBone(Bone parent, string name)
    {
        foreach (var item in parent.Children)
        {
            if (item.ToString() == name)
                return item;
        }
        return null;
    }

    public static string GetSpinePath(string spineName)
    {
        string path = string.Format(@extension, spineName, spineName);
        return path;
    }
    public static string GetSpineMaterialPath(string spineName)
    {
        string path = string.Format(extensionMat, spineName, spineName);
        return path;
    }
}

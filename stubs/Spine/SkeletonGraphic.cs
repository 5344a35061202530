// Stand-in for Spine's SkeletonGraphic (Spine.Unity): a skeleton drawn as a UI graphic. Awake builds its Skeleton and
// AnimationState from its data asset (a blank one when the prefab has none) and starts startingAnimation; Update
// moves the animation state on by Time.deltaTime.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public string startingAnimation;
        public bool startingLoop;

        private Skeleton _skeleton;
        private AnimationState _state;

        public Skeleton Skeleton { get { return _skeleton; } }
        public AnimationState AnimationState { get { return _state; } }

        public void Initialize(bool overwrite)
        {
            if (_state != null && !overwrite) return;
            // Spine leaves the component uninitialized without an asset; this stub builds a blank
            // skeleton.
            var asset = skeletonDataAsset != null ? skeletonDataAsset : ScriptableObject.CreateInstance<SkeletonDataAsset>();
            _skeleton = new Skeleton(asset.GetSkeletonData());
            if (!string.IsNullOrEmpty(initialSkinName)) _skeleton.SetSkin(initialSkinName);
            _state = new AnimationState(asset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(startingAnimation)) _state.SetAnimation(0, startingAnimation, startingLoop);
        }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        private void Update()
        {
            if (_state != null) _state.Update(Time.deltaTime);
        }
    }
}

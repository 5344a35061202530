// Stand-in for Spine's SkeletonAnimation (Spine.Unity): a skeleton in the scene. Awake builds its Skeleton and
// AnimationState from its data asset (a blank one when the prefab has none) and starts AnimationName; Update moves
// the animation state on by Time.deltaTime.
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))] // as Spine's SkeletonRenderer, which draws with them
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public bool loop;

        private string _animationName;
        private Skeleton _skeleton;
        private AnimationState _state;

        public Skeleton skeleton { get { return _skeleton; } }
        public Skeleton Skeleton { get { return _skeleton; } }
        public AnimationState AnimationState { get { return _state; } }

        // Setting the name plays it on track 0 (with loop) once the state is built, unless it is the one playing.
        public string AnimationName
        {
            get
            {
                var current = _state == null ? null : _state.GetCurrent(0);
                return current == null ? _animationName : current.Animation.Name;
            }
            set
            {
                _animationName = value;
                if (_state == null) return;
                var current = _state.GetCurrent(0);
                if (current != null && current.Animation.Name == value) return;
                if (string.IsNullOrEmpty(value)) return;
                _state.SetAnimation(0, value, loop);
            }
        }

        public void Initialize(bool overwrite)
        {
            if (_state != null && !overwrite) return;
            var asset = skeletonDataAsset != null ? skeletonDataAsset : ScriptableObject.CreateInstance<SkeletonDataAsset>();
            _skeleton = new Skeleton(asset.GetSkeletonData());
            if (!string.IsNullOrEmpty(initialSkinName)) _skeleton.SetSkin(initialSkinName);
            _state = new AnimationState(asset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(_animationName)) _state.SetAnimation(0, _animationName, loop);
        }

        private void Awake()
        {
            Initialize(false);
        }

        private void Update()
        {
            if (_state != null) _state.Update(Time.deltaTime);
        }
    }
}

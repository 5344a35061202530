// Stand-in for Spine's SkeletonDataAsset (Spine.Unity): the asset a skeleton component is built from. With no
// skeleton file behind it, it gives a blank SkeletonData (see SkeletonData.cs).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        private AnimationStateData _stateData;

        public AnimationStateData GetAnimationStateData()
        {
            // Spine returns null without a skeleton file; this stub builds blank data.
            if (_stateData == null) _stateData = new AnimationStateData(new SkeletonData());
            return _stateData;
        }

        internal SkeletonData GetSkeletonData() { return GetAnimationStateData().SkeletonData; }
    }
}

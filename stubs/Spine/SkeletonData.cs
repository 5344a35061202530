// Stand-in for Spine's SkeletonData, AnimationStateData and Animation (spine-csharp). The game ships no skeleton
// files, so a skeleton's data is a blank one: every animation asked for by name is in it, of unknown (zero) length,
// and its bones are the root alone.
namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; set; }
    }

    public class SkeletonData
    {
        public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();

        public Animation FindAnimation(string animationName)
        {
            foreach (var a in Animations)
                if (a.Name == animationName) return a;
            var added = new Animation(animationName, 0f);
            Animations.Add(added);
            return added;
        }
    }

    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }

        public SkeletonData SkeletonData { get; }
    }
}

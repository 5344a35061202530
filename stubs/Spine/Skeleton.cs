// Stand-in for Spine's Skeleton, Bone and BoneData (spine-csharp): the skeleton's tint (R, G, B, A), its skin by
// name and its bones, kept and read back (nothing is drawn).
namespace Spine
{
    public class BoneData
    {
        public BoneData(string name) { Name = name; }

        public string Name { get; }
    }

    public class Bone
    {
        public Bone(BoneData data) { Data = data; }

        public BoneData Data { get; }
        public ExposedList<Bone> Children { get; } = new ExposedList<Bone>();
        public float X { get; set; }
        public float Y { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float WorldX { get; set; }
        public float WorldY { get; set; }

        public override string ToString() { return Data.Name; }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data;
            RootBone = new Bone(new BoneData("root"));
        }

        public SkeletonData Data { get; }
        public Bone RootBone { get; }
        public float R { get; set; } = 1f;
        public float G { get; set; } = 1f;
        public float B { get; set; } = 1f;
        public float A { get; set; } = 1f;

        internal string SkinName { get; private set; }

        public void SetSkin(string skinName) { SkinName = skinName; }

        // No slots (attachments, draw order) are kept here, so there is nothing to put back.
        public void SetSlotsToSetupPose() { }
    }
}

// Stand-in for Spine's AnimationState and TrackEntry (spine-csharp): each track plays one entry and queues the ones
// added after it; Update (called by the skeleton component each frame) moves time on and starts the next entry when
// its delay has passed.
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TrackTime { get; set; }
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> _current = new Dictionary<int, TrackEntry>();
        private readonly Dictionary<int, List<TrackEntry>> _queued = new Dictionary<int, List<TrackEntry>>();

        public AnimationState(AnimationStateData data) { Data = data; }

        public AnimationStateData Data { get; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = NewEntry(trackIndex, animationName, loop);
            _current[trackIndex] = entry;
            Queue(trackIndex).Clear();
            return entry;
        }

        // A delay of zero or less counts from the end of the entry before it, as in Spine.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var queue = Queue(trackIndex);
            TrackEntry last = queue.Count > 0 ? queue[queue.Count - 1] : (_current.TryGetValue(trackIndex, out var c) ? c : null);
            if (last == null)
            {
                var first = SetAnimation(trackIndex, animationName, loop);
                first.Delay = delay < 0f ? 0f : delay;
                return first;
            }
            var entry = NewEntry(trackIndex, animationName, loop);
            // Spine also subtracts the mix duration and, for a looping entry, counts the loops
            // already played; here the delay is only the last entry's duration plus delay, floored
            // at zero.
            entry.Delay = delay <= 0f ? System.Math.Max(0f, last.Animation.Duration + delay) : delay;
            queue.Add(entry);
            return entry;
        }

        public void Update(float delta)
        {
            foreach (var track in new List<int>(_current.Keys))
            {
                var entry = _current[track];
                entry.TrackTime += delta;
                var queue = Queue(track);
                while (queue.Count > 0 && entry.TrackTime >= queue[0].Delay)
                {
                    var next = queue[0];
                    queue.RemoveAt(0);
                    next.TrackTime = entry.TrackTime - next.Delay;
                    _current[track] = entry = next;
                }
            }
        }

        internal TrackEntry GetCurrent(int trackIndex)
        {
            return _current.TryGetValue(trackIndex, out var e) ? e : null;
        }

        private TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
        {
            // Spine's SetAnimation throws for an animation name it does not know; this stub's
            // SkeletonData adds any name instead.
            return new TrackEntry { Animation = Data.SkeletonData.FindAnimation(animationName), TrackIndex = trackIndex, Loop = loop };
        }

        private List<TrackEntry> Queue(int trackIndex)
        {
            if (!_queued.TryGetValue(trackIndex, out var q)) _queued[trackIndex] = q = new List<TrackEntry>();
            return q;
        }
    }
}

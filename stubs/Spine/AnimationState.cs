// Stand-in for Spine.AnimationState and Spine.TrackEntry (Spine runtime): tracks of playing animations; every animation lasts one second.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;

        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }
            var entry = new TrackEntry { Animation = new Animation(animationName), Loop = loop, TrackIndex = trackIndex };
            _tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        internal void ClearTrack(int trackIndex)
        {
            if (trackIndex < _tracks.Count)
            {
                _tracks[trackIndex] = null;
            }
        }

        internal void Update(float delta)
        {
            foreach (var entry in _tracks.ToArray())
            {
                if (entry == null)
                {
                    continue;
                }
                float duration = entry.Animation.Duration;
                int before = (int)(entry.TrackTime / duration);
                entry.TrackTime += delta;
                int after = (int)(entry.TrackTime / duration);
                if (after > before && (entry.Loop || before == 0) && Complete != null)
                {
                    Complete(entry);
                }
            }
        }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public int TrackIndex { get; internal set; }
        public float TrackTime { get; internal set; }
    }
}

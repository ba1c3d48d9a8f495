// Stand-in for Spine.AnimationState and Spine.TrackEntry (Spine runtime): tracks of playing animations; every animation lasts one second.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        private const float Duration = 1f;

        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;

        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        /// <summary>
        /// Ignores animationName, and every entry here lasts Duration, one second; the Spine
        /// runtime looks the name up in the skeleton data and throws if it is missing.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }
            var entry = new TrackEntry { Loop = loop };
            _tracks[trackIndex] = entry;
            return entry;
        }

        internal TrackEntry GetCurrent(int trackIndex)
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
                int before = (int)(entry.TrackTime / Duration);
                entry.TrackTime += delta;
                int after = (int)(entry.TrackTime / Duration);
                if (after > before && (entry.Loop || before == 0) && Complete != null)
                {
                    Complete(entry);
                }
            }
        }
    }

    public class TrackEntry
    {
        internal bool Loop;
        internal float TrackTime;
    }
}

// Stand-in for Spine.Unity.SkeletonAnimation (Spine for Unity): plays named animations on track 0 and advances them every frame.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField]
        protected string _animationName;
        public bool loop;

        private AnimationState _state;

        public AnimationState AnimationState
        {
            get { return _state ?? (_state = new AnimationState()); }
        }

        public string AnimationName
        {
            get
            {
                var entry = AnimationState.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                _animationName = value;
                if (string.IsNullOrEmpty(value))
                {
                    AnimationState.ClearTrack(0);
                }
                else
                {
                    AnimationState.SetAnimation(0, value, loop);
                }
            }
        }

        private void Awake()
        {
            if (!string.IsNullOrEmpty(_animationName) && AnimationState.GetCurrent(0) == null)
            {
                AnimationState.SetAnimation(0, _animationName, loop);
            }
        }

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}

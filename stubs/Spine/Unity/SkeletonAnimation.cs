// Stand-in for Spine.Unity.SkeletonAnimation (Spine for Unity): plays a named animation on track 0, once, and advances it every frame.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField]
        private string _animationName;

        private AnimationState _state;

        public AnimationState AnimationState
        {
            get { return _state ?? (_state = new AnimationState()); }
        }

        /// <summary>
        /// Write-only here; Spine's AnimationName also has a getter that gives the name of the
        /// animation on track 0.
        /// </summary>
        public string AnimationName
        {
            set
            {
                _animationName = value;
                if (string.IsNullOrEmpty(value))
                {
                    AnimationState.ClearTrack(0);
                }
                else
                {
                    AnimationState.SetAnimation(0, value, false);
                }
            }
        }

        private void Awake()
        {
            if (!string.IsNullOrEmpty(_animationName) && AnimationState.GetCurrent(0) == null)
            {
                AnimationState.SetAnimation(0, _animationName, false);
            }
        }

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}

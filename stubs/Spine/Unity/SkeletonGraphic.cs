// Stand-in for Spine.Unity.SkeletonGraphic (Spine for Unity): a UI skeleton whose animations advance every frame.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        private AnimationState _state;

        public AnimationState AnimationState
        {
            get { return _state ?? (_state = new AnimationState()); }
        }

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}

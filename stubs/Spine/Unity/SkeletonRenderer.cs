// Stand-in for Spine.Unity.SkeletonRenderer (Spine for Unity): the base of SkeletonAnimation; draws nothing here.
namespace Spine.Unity
{
    public class SkeletonRenderer : UnityEngine.MonoBehaviour
    {
    }
}

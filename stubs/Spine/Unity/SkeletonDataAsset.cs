// Stand-in for Spine.Unity.SkeletonDataAsset (Spine for Unity): named by the game's Spine interfaces, holds nothing here.
namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.ScriptableObject
    {
    }
}

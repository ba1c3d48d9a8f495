// Stand-in for Spine.Skeleton (Spine runtime): named by the game's Spine interfaces, holds nothing here.
namespace Spine
{
    public class Skeleton
    {
    }
}

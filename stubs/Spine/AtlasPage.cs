// Stand-in for Spine.AtlasPage (Spine runtime): named by the game's Spine interfaces, holds nothing here.
namespace Spine
{
    public class AtlasPage
    {
    }
}

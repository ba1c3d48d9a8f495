// Stand-in for Spine.Event (Spine runtime): named by the game's Spine interfaces, holds nothing here.
namespace Spine
{
    public class Event
    {
    }
}

// Stand-in for UnityEngine.YieldInstruction (Unity engine): the base of what a coroutine may yield.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}

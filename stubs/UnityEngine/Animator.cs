// Stand-in for UnityEngine.Animator (Unity engine): a component that plays nothing; the game only enables and disables it.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
    }
}

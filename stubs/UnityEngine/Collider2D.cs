// Stand-in for UnityEngine.Collider2D (Unity engine): the base of 2D colliders.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }
}

// Stand-in for UnityEngine.KeyCode (Unity engine): the keyboard keys the game reads.
namespace UnityEngine
{
    public enum KeyCode
    {
        Space,
        RightArrow,
        LeftArrow
    }
}

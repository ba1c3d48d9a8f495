// Stand-in for UnityEngine.Color32 (Unity engine): the colour type of the game's mesh buffers; nothing of it is used.
namespace UnityEngine
{
    public struct Color32
    {
    }
}

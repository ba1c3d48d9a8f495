// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset whose fields come from a .asset JSON file.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}

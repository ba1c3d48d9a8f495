// Stand-in for UnityEngine.Material (Unity engine): a named material resource (.mat JSON).
namespace UnityEngine
{
    public class Material : Object
    {
    }
}

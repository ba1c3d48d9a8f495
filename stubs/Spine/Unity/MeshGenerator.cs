// Stand-in for Spine.Unity.MeshGenerator (Spine for Unity): named by the game's MeshGeneratorBuffers, builds no mesh here.
namespace Spine.Unity
{
    public class MeshGenerator
    {
    }
}

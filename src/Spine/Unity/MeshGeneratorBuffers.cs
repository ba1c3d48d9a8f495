/*
 * Buffers handed to MeshGeneratorDelegate callbacks: the vertex count, position, uv and color
 * arrays, and the generator.
 */
namespace Spine.Unity
{
    public struct MeshGeneratorBuffers
    {
        public int vertexCount;
        public UnityEngine.Vector3[] vertexBuffer;
        public UnityEngine.Vector2[] uvBuffer;
        public UnityEngine.Color32[] colorBuffer;
        public MeshGenerator meshGenerator;
    }

    public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);
}

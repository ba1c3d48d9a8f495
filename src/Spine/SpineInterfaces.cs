/*
 * Core Spine contracts for updatable items, constraints ranked by Order, objects that carry a
 * renderer handle, and texture loading per atlas page.
 */
namespace Spine
{
    public interface IUpdatable
    {
        void Update();
    }

    public interface IConstraint : IUpdatable
    {
        int Order { get; }
    }

    public interface IHasRendererObject
    {
        object RendererObject { get; }
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }
}

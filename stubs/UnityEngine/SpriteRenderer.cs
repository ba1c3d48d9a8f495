// Stand-in for UnityEngine.SpriteRenderer (Unity engine): draws a sprite in the world with a tint colour.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override string Describe()
        {
            return sprite == null ? null : "sprite=" + sprite.name;
        }
    }
}

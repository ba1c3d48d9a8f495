// Stand-in for UnityEngine.UI.Image (Unity UI): shows a sprite; SetNativeSize sizes it to the sprite's pixels.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
            RectTransform rect = transform as RectTransform;
            if (sprite != null && rect != null)
            {
                rect.sizeDelta = new Vector2(sprite.Width, sprite.Height);
            }
        }

        internal override string Describe()
        {
            string tint = Tint() + (material == null ? "" : " material=" + material.name);
            return sprite == null ? (tint == "" ? null : tint.Trim()) : "sprite=" + sprite.name + tint;
        }
    }
}

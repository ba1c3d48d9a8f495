// Stand-in for UnityEngine.UI.Graphic (Unity UI): a UI element with a colour (shown by `tree` when not white) and a material.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;

        internal string Tint()
        {
            Color32 c = color;
            string hex = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
            return hex == "FFFFFFFF" ? "" : " color=" + hex;
        }
    }
}

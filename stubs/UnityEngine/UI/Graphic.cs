// Stand-in for UnityEngine.UI.Graphic (Unity UI): a UI element with a colour (shown by `tree` when not white) and a material.
using System;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;

        internal string Tint()
        {
            string hex = Hex(color.r) + Hex(color.g) + Hex(color.b) + Hex(color.a);
            return hex == "FFFFFFFF" ? "" : " color=" + hex;
        }

        private static string Hex(float channel)
        {
            return ((byte)Math.Round(Mathf.Clamp01(channel) * 255f)).ToString("X2");
        }
    }
}

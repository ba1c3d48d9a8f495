// Stand-in for TMPro.TMP_Text (TextMeshPro): the base of the text components; a UI graphic that keeps its text and font, draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public TMP_FontAsset font;
        public Material fontSharedMaterial;

        internal override string Describe()
        {
            return "\"" + text + "\"" + Tint();
        }
    }
}

// Stand-in for TMPro.TMP_FontAsset (TextMeshPro): a font asset whose JSON names its material.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        public Material material;
    }
}

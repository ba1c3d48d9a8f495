// Stand-in for UnityEngine.UI.Graphic (Unity UI): a UI element with a colour and a material.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }
}

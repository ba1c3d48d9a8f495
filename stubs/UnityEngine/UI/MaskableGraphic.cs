// Stand-in for UnityEngine.UI.MaskableGraphic (Unity UI): the base of Image and TMP's UI text.
namespace UnityEngine.UI
{
    public class MaskableGraphic : Graphic
    {
    }
}

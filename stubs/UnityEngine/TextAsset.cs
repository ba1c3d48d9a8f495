// Stand-in for UnityEngine.TextAsset (Unity engine): the text of a .json resource.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string content;

        internal TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }
}

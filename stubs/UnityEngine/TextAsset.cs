// Stand-in for UnityEngine.TextAsset (Unity engine): the text of a .json or .txt resource.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }

        public override string ToString()
        {
            return content;
        }
    }
}

// Stand-in for UnityEngine.Networking.DownloadHandler (Unity engine): the received body.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }
}

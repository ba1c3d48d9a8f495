// Stand-in for UnityEngine.Networking.DownloadHandler (Unity engine): the received body.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data { get; set; } = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }
}

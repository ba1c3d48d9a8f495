// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation (Unity engine): the running request of SendWebRequest.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }
}

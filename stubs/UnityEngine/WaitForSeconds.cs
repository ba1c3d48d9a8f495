// Stand-in for UnityEngine.WaitForSeconds (Unity engine): a coroutine resumes after this many seconds of Time.time.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }
}

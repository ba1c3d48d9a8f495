// Stand-in for UnityEngine.Screen (Unity engine): a 1080 x 1920 portrait phone screen at 420 dpi.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 420f; } }
    }
}

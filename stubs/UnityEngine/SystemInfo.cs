// Stand-in for UnityEngine.SystemInfo (Unity engine): the operating system the process runs on.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum OperatingSystemFamily
    {
        Other,
        MacOSX,
        Windows,
        Linux
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This gives the .NET runtime's OS description, whose wording differs from the string
        /// Unity builds.
        /// </summary>
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return OperatingSystemFamily.Windows;
                }
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    return OperatingSystemFamily.MacOSX;
                }
                return RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? OperatingSystemFamily.Linux : OperatingSystemFamily.Other;
            }
        }
    }
}

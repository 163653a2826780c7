// Stand-in for JCS.OSVersionInfo (outside code, can't be had here): the running OS's version.
namespace JCS
{
    public static class OSVersionInfo
    {
        public static int MajorVersion => System.Environment.OSVersion.Version.Major;
        public static int BuildVersion => System.Environment.OSVersion.Version.Build;
    }
}

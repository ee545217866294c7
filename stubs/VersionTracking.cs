// Stand-in for Xamarin.Essentials.VersionTracking: the version and build of the running program,
// read from its entry assembly.
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        public static string CurrentVersion { get; private set; }

        public static string CurrentBuild { get; private set; }

        public static void Track()
        {
            var version = Assembly.GetEntryAssembly().GetName().Version;
            CurrentVersion = version.ToString(3);
            CurrentBuild = version.Revision.ToString();
        }
    }
}

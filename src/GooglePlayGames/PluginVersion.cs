/*
 * Holds the plugin's version as compile-time constants: a dotted version string, an integer form,
 * several five-digit key strings and a minimum GMS Core version code of zero.
 */
namespace GooglePlayGames
{
    /// <summary>
    /// Plugin version number.
    /// </summary>
    public class PluginVersion
    {
        public const string VersionKeyCPP = "00911";
        public const string VersionKeyU5 = "00915";
        public const int VersionInt = 2337;
        public const string VersionString = "0.9.21";
        public const string VersionKey = "00921";
        public const int MinGmsCoreVersionCode = 0;
    }
}

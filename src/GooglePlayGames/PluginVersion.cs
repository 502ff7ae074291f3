/*
 * Compile-time constants that identify this Play Games plugin build and the dependencies it
 * expects; because they are const, any assembly that reads them gets the values copied in when it
 * compiles.
 */
namespace GooglePlayGames
{
    public class PluginVersion
    {
        public const string VersionKeyCPP = "00911";
        public const string VersionKeyU5 = "00915";
        public const string VersionKey27Patch = "00927a";
        public const string VersionKeyJarResolver = "00928";
        public const string VersionKeyNativeCRM = "00930";
        public const string VersionKeyJNIStats = "00934";
        public const string VersionKeyJarResolverDLL = "00935";

        public const int VersionInt = 2357;
        public const string VersionString = "0.9.35";
        public const string VersionKey = "00935";

        public const int MinGmsCoreVersionCode = 8487000;
        public const string PlayServicesVersionConstraint = "9+";
    }
}

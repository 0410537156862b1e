/*
 * Checks whether a game or language config's client version bounds admit the app's own Version,
 * with both overloads sharing one inclusive range test.
 */
using System;
using com.torvinex.sharedlang;

namespace com.torvinex.pangolin.config
{
    public static class AppConfig
    {
        public const string Version = "1.35.1.5168";

        public static bool IsConfigCompatibleWithApp(GameConfig config)
        {
            return IsInRange(config.minimumClientVersion, config.maximumClientVersion);
        }

        public static bool IsConfigCompatibleWithApp(LangConfig config)
        {
            return IsInRange(config.minimumClientVersion, config.maximumClientVersion);
        }

        // An empty bound is open.
        private static bool IsInRange(string min, string max)
        {
            var app = new Version(Version);
            // The comparison is by Version components, so a max of "1.35" rejects 1.35.1.5168, and
            // a malformed bound throws.
            return (string.IsNullOrEmpty(min) || new Version(min) <= app) &&
                   (string.IsNullOrEmpty(max) || new Version(max) >= app);
        }
    }
}

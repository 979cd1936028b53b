/*
 * Holds fixed build identification strings as compile-time constants, plus one static string that
 * joins the literal build type text with the build number.
 */
using System.Runtime.Versioning;

namespace BradaVex
{
    public static class VersionInfo
    {
        /// <summary>
        /// This is the build number.
        /// </summary>
        public const string BuildNumber = "1.16.6.4";

        public const string BuildType = "Bloom";

        public const string Year = "2018";

        public const string BuildIssue = "R15";

        public static string FullBuildNumber = "Bloom " + BuildNumber;
    }
}

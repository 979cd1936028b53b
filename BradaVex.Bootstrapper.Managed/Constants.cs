/*
 * Holds shared settings for the bootstrapper: update-check timings, installer and update file
 * names, registry paths for both registry views, and the msiexec command template. The values are
 * compile-time constants, so code using them gets them copied in at build time.
 */
namespace BradaVex.Bootstrapper.Managed
{
    public static class Constants
    {
        /// <summary>
        /// All the interval constants below are in milliseconds, built from this factor of 60,000.
        /// </summary>
        private const int MillisecondsInMinute = 60 * 1000;

        public const bool ShouldLog = true;

        /// <summary>
        /// 10 × 60,000 = 600,000 ms, so the first update check comes ten minutes after start.
        /// </summary>
        public const int TimeBeforeFirstUpdateChecks = 10 * MillisecondsInMinute;

        /// <summary>
        /// 3 × 60 × 60,000 = 10,800,000 ms, a three-hour gap between release checks.
        /// </summary>
        public const int NewReleaseVersionAvailablityCheckInterval = 3 * 60 * MillisecondsInMinute;

        /// <summary>
        /// 60 × 60,000 = 3,600,000 ms, one hour between RC checks.
        /// </summary>
        public const int NewRcVersionAvailablityCheckInterval = 60 * MillisecondsInMinute;

        /// <summary>
        /// 30 × 60,000 = 1,800,000 ms, half an hour between alpha checks.
        /// </summary>
        public const int NewAlphaVersionAvailablityCheckInterval = 30 * MillisecondsInMinute;

        /// <summary>
        /// 5 × 60,000 = 300,000 ms between checks for a running instance.
        /// </summary>
        public const int InstanceIsRunningChecksInterval = 5 * MillisecondsInMinute;

        public const string ProjectPackageGuid = "40A2367F-1BDB-4AD6-822D-E18CE88F6454";

        public const string MsiFileName = "TheBradaVex.msi";

        public const string Kb3107629FileName = "VS12-KB3107629.exe";
        public const string Kb3107629InstallationArgs = "/quiet /log Kb3107629.txt";

        public const string LongName = "The BradaVex";

        public const string ShortName = "TheBradaVex";

        public const string MajorVersionName = "Bloom";

        public const string BootstrapperGuid = "{24C06D05-8A82-4BA0-9892-F1CC931D3FD9}";

        /// <summary>
        /// Relative path TheBradaVex\TheBradaVex.msi; a base folder must be combined with it.
        /// </summary>
        public const string DownloadedFileName = ShortName + "\\" + MsiFileName;

        public const string LogName = "TheBradaVexAutoUpdaterServiceLog";

        /// <summary>
        /// Wow6432Node is where 64-bit Windows keeps the 32-bit registry view, so the 64 and 32
        /// keys name the same product key as seen from each view.
        /// </summary>
        public const string TheBradaVexRegKey64 =
            "HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\The BradaVex\\TheBradaVex\\Bloom";

        public const string TheBradaVexRegKey32 = "HKEY_LOCAL_MACHINE\\SOFTWARE\\The BradaVex\\TheBradaVex\\Bloom";

        public const string RegistryKeyPackageCode = "PackageCode";

        public const string RegistryKeyDesktopShortcut = "DesktopShortcut";

        /// <summary>
        /// {0} is the MSI path and {1} the shortcut value, each written inside quotes.
        /// </summary>
        public const string ExecuteUpdateCommandFormat = "msiexec /quiet /i \"{0}\" INSTALL=ALL CREATEDESKTOPSHORTCUT=\"{1}\"";

        /// <summary>
        /// Joins the Windows uninstall registry path with the bootstrapper GUID, braces included,
        /// to reach the bootstrapper's own uninstall entry.
        /// </summary>
        public const string UninstallVersion32 = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + BootstrapperGuid;

        /// <summary>
        /// Same uninstall entry as above, under the 32-bit view on 64-bit Windows.
        /// </summary>
        public const string UninstallVersion64 =
            @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" + BootstrapperGuid;

        public const string ProductVersionTypeRegistryKey = "ProductVersionType";

        public const string LogInstallationFolder = @"The BradaVex\Installation";
        public const string LogInstallationFile = @"TWS_Installation.log";


    }
}

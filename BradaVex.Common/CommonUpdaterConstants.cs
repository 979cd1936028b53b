namespace BradaVex.Common
{
    /// <summary>
    /// This class is used to hold general application constants. Modify this class according to
    /// your needs
    /// </summary>
    public static class CommonUpdaterConstants
    {
        /// <summary>
        /// Every interval below is an int count of milliseconds built from this value, so 180 *
        /// 60000 gives 10,800,000 ms, which is 3 hours. An int holds at most 2,147,483,647 ms, so
        /// any multiplier of 35,791 minutes or more overflows. C# treats that as a compile-time
        /// error in these constant expressions.
        /// </summary>
        private const int MillisecondsInMinute = 60000;

        /// <summary>
        /// this is the amount of milliseconds that the system waits till starting to make the first call for a new update
        /// </summary>
        public const int TimeBeforeFirstUpdateChecks = 10000; // 10 seconds

        /// <summary>
        /// This constant sets the time to wait between update availablity checks. On after this amount of
        /// time is passed, a new call will be made to check if an update is available
        /// </summary>
        public const int NewReleaseVersionAvailablityCheckInterval = 180 * MillisecondsInMinute; // 3 Hours

        /// <summary>
        /// This constant sets the time to wait between update availablity checks. On after this amount of
        /// time is passed, a new call will be made to check if an update is available
        /// </summary>
        public const int NewRcVersionAvailablityCheckInterval = 60 * MillisecondsInMinute; // 1 Hour

        /// <summary>
        /// This constant sets the time to wait between update availablity checks. On after this amount of
        /// time is passed, a new call will be made to check if an update is available
        /// </summary>
        public const int NewAlphaVersionAvailablityCheckInterval = 180 * MillisecondsInMinute; // 3 Hours

        /// <summary>
        /// This constant sets how often should the would be upgraded instance check for its process state
        /// </summary>
        public const int InstanceIsRunningChecksInterval = 5 * MillisecondsInMinute; // 5 minutes

        /// <summary>
        /// This is the current installation's project package GUID.
        /// Essentially this is how the application distinguishes a new version against another
        /// </summary>
        public const string ProjectPackageGuid = "40A2367F-1BDB-4AD6-822D-E18CE88F6454";

        /// <summary>
        /// Used by the updater handler to notify our bootstrapper app of the update links directory
        /// </summary>
        public const string UpdateLinksKey = ProjectPackageGuid + "Update";

        /// <summary>
        /// The msi file name that will be downloaded
        /// </summary>
        public const string MsiFileName = "TheBradaVex.msi";

        /// <summary>
        /// This executable is meant to be run with Kb3107629InstallationArgs below. Those arguments
        /// make it install quietly and write its log to Kb3107629.txt.
        /// </summary>
        public const string Kb3107629FileName = "VS12-KB3107629.exe";

        /// <summary>
        /// Installation parameters for the Kb executable file
        /// </summary>
        public const string Kb3107629InstallationArgs = "/quiet /log Kb3107629.txt";

        /// <summary>
        /// Just a constant that explains what app is being installed
        /// </summary>
        public const string LongName = "The BradaVex";

        /// <summary>
        /// Short name for the app
        /// </summary>
        public const string ShortName = "TheBradaVex";

        /// <summary>
        /// Major version name
        /// </summary>
        public const string MajorVersionName = "1.0";

        /// <summary>
        /// The Bootstrapper installation GUID
        /// </summary>
        public const string BootstrapperGuid = "{24C06D05-8A82-4BA0-9892-F1CC931D3FD9}";

        /// <summary>
        /// This should not need to change, unless you completely change your domain structure
        /// </summary>
        public const string DownloadedFileName = ShortName + @"\" + MsiFileName;

        /// <summary>
        /// This is the log name that helps to set all preliminary logging settings and creates configuration files for logging
        /// </summary>
        public const string LogName = ShortName + "AutoUpdaterServiceLog";

        /// <summary>
        /// This is the ProdId registery key for 64 bit registery locations
        /// </summary>
        public const string TheBradaVexRegKey64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\The BradaVex\TheBradaVex\1.0";

        /// <summary>
        /// This is the ProdId registery key for 32 bit registery locations
        /// </summary>
        public const string TheBradaVexRegKey32 = @"HKEY_LOCAL_MACHINE\SOFTWARE\The BradaVex\TheBradaVex\1.0";

        /// <summary>
        /// This is the Package Code registy
        /// </summary>
        public const string RegistryKeyPackageCode = "PackageCode";

        /// <summary>
        /// The registery key for whether a desktop shortcut is to be created or not
        /// </summary>
        public const string RegistryKeyDesktopShortcut = "DesktopShortcut";

        /// <summary>
        /// Sets the command for installing an update via msi
        /// </summary>
        public const string ExecuteUpdateCommandFormat = @"msiexec /quiet /i ""{0}"" INSTALL=ALL INSTALLDIR=""{1}"" CREATEDESKTOPSHORTCUT=""{2}"" RUN_APP=""{3}""";

        /// <summary>
        /// Regestry key for checking whether an application name has indeed been installed on those windows
        /// </summary>
        public const string UninstallVersion32 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{24C06D05-8A82-4BA0-9892-F1CC931D3FD9}";

        /// <summary>
        /// Registry key to check that the application path to run after installation is also available
        /// </summary>
        public const string UninstallVersion64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{24C06D05-8A82-4BA0-9892-F1CC931D3FD9}";

        /// <summary>
        /// This is only a registry value name, not a full path like the product keys above, so it
        /// means nothing until it is paired with one of those keys.
        /// </summary>
        public const string ProductVersionTypeRegistryKey = "ProductVersionType";

        /// <summary>
        /// This is a bare file name with no folder, so where the log ends up depends on the path
        /// the caller combines it with.
        /// </summary>
        public const string LogInstallationFile = "TWS_Installation.log";

        /// <summary>
        /// Both the client and the server of a named pipe must open it under exactly this string,
        /// so any change must reach every process that connects through it.
        /// </summary>
        public const string IxvirenAutoUpdaterPipeName = "IxvirenAutoUpdaterPipe";
    }
}

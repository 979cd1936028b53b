using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using ProcessStatus = BradaVex.Bootstrapper.Managed.Data.ProcessStatus;
using ProductInstallation = Microsoft.Deployment.WindowsInstaller.ProductInstallation;
using System.Diagnostics;
using System.ComponentModel;
using System.Security;
using BradaVex.Bootstrapper.Managed.AutoUpdaterService;
using BradaVex.Bootstrapper.Managed.Interfaces;
using System.IO.Compression;
using BradaVex.Bootstrapper.Managed.Data;
using BradaVex.Bootstrapper.Managed.Model;
using BradaVex.Bootstrapper.Managed.Services;

namespace BradaVex.Bootstrapper.Managed
{
    /// <summary>
    /// Holds both the fixed names, paths and codes of the setup and the mutable state of a single
    /// run; the worker thread and the callers that start, pause or cancel it share this state, with
    /// the cancel flag guarded by _cancelLock and the pause gate kept in _stopper.
    /// </summary>
    class InstallManager
    {
        /// <summary>
        /// Endpoint of the update service that DownloadTheBradaVexMsi calls over a basic HTTP
        /// binding with transport security to learn where the latest release MSI is and which MD5
        /// it must have.
        /// </summary>
        private const string AutoUpdaterServiceUrl = "https://updater.example/autoupdaterservice.svc";
        /// <summary>
        /// Base location for every prerequisite download. Path.Combine treats the trailing slash as
        /// a separator, so Path.Combine(InstallComponentsUrl, HashFileName) simply appends the file
        /// name with no backslash inserted; the remote and local file names are the same for each
        /// component.
        /// </summary>
        private const string InstallComponentsUrl = "https://builds.example/prerequisites/";
        /// <summary>
        /// Archive of the component staged under SalesforceMigrationToolDir; it is downloaded next
        /// to the executable and extracted by InstallSalesforceMigrationTool only when the staging
        /// folder is missing.
        /// </summary>
        private const string AntComponent = "ant.zip";
        private const string IsoShellFileName = "vs_isoshell.exe";
        /// <summary>
        /// Arguments for the iso shell installer; InstallIsoShell fills {0} with the Installation
        /// folder under LocalApplicationData\The BradaVex, so the log is written to
        /// IsolatedShell.txt in a TWS_Prerequisites_Logs subfolder there. The escaped quotes keep a
        /// path with spaces as one argument.
        /// </summary>
        private const string IsoShellParams = "/silent /norestart /log \"{0}\\TWS_Prerequisites_Logs\\IsolatedShell.txt\"";
        private const string MsiFileName = "TheBradaVex.msi";
        /// <summary>
        /// Hash list fetched from InstallComponentsUrl at the start of every install run and passed
        /// to _md5Checker.Init; IsFileCorrupted calls that pass no explicit hash are judged against
        /// it, so it has to be loaded before any prerequisite is checked.
        /// </summary>
        private const string HashFileName = "TheBradaVexComponentsHash.txt";
        /// <summary>
        /// Started by bare name in CheckSfdxCliInstalled, so finding it depends on the usual
        /// executable search of the started process, including PATH.
        /// </summary>
        private const string SfdxExe = "sfdx.exe";        
        private const string ISOShellProductName = "Microsoft Visual Studio 2013 Shell (Isolated)";
        /// <summary>
        /// ISOShellInstalled reports the iso shell as present only when the Install value is a
        /// DWORD equal to this number.
        /// </summary>
        private const int RegIsoShellKeyVal = 1;
        /// <summary>
        /// Used when this process is 64-bit; a 32-bit process reads RegIsoShellKey32 and the
        /// registry redirects it to the same Wow6432Node data, so both bitnesses reach the 32-bit
        /// registry entries.
        /// </summary>
        private const string RegIsoShellKey64 = @"SOFTWARE\Wow6432Node\Microsoft\DevDiv\vs\Servicing\12.0\isoshell\1033";
        private const string RegIsoShellKey32 = @"SOFTWARE\Microsoft\DevDiv\vs\Servicing\12.0\isoshell\1033";
        private const string RegIsoShellKeyValName = "Install";
        /// <summary>
        /// Third fallback of CheckKDiffIsInstalled: the folder of this key's UninstallString must
        /// contain KDiffExecutable.
        /// </summary>
        private const string RegKDiffUninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\KDiff3";
        private const string RegUninstallPathValue = "UninstallString";
        private const string RegKDiffSoftwareKey = @"SOFTWARE\KDiff3";
        /// <summary>
        /// Read through the 64-bit registry view in CheckKDiffIsInstalled, the first of its three
        /// places; the InstallDir value must name a folder that holds KDiffExecutable.
        /// </summary>
        private const string RegKDiffExtension64Key = @"SOFTWARE\KDiff3\diff-ext";
        private const string RegKDiffExtension64InstallDir = @"InstallDir";
        /// <summary>
        /// Format template for IsKb3107629Installed: GetRegKb3107629InstalledKey puts Wow6432Node\
        /// or an empty string into {0}, and the doubled braces are string.Format escapes, so the
        /// result ends in the GUID with single braces, e.g.
        /// SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{...} in a 32-bit process.
        /// </summary>
        private const string RegKb3107629InstalledKeyTemplate = @"SOFTWARE\{0}Microsoft\Windows\CurrentVersion\Uninstall\{{8ba05491-8509-41b3-8e4b-3b732a6042af}}";
        private const string RegKb3107629InstalledValue = "Installed";
        private const string SfdxInstallKey = @"SOFTWARE\sfdx";
        /// <summary>
        /// Folder name used twice: ModuleDir\Ant is the staging copy extracted from AntComponent,
        /// and InstallationPath\Ant is where that copy goes and where ANT_HOME points.
        /// </summary>
        private const string SalesforceMigrationToolDir = "Ant";        
        /// <summary>
        /// InstallSfdx picks Sfdx64InstallFile when IntPtr.Size is 8 and this file otherwise, so
        /// the choice follows the bitness of this process, not of the operating system.
        /// </summary>
        private const string Sfdx32InstallFile = "sfdx-windows-386.exe";
        private const string Sfdx64InstallFile = "sfdx-windows-amd64.exe";
        private const string KDiffExecutable = "kdiff3.exe";
        /// <summary>
        /// Local and remote name of the KDiff installer; InstallWorker runs it only when
        /// Model.InstallKDiff is set and reuses a local copy whose hash passes.
        /// </summary>
        private const string KDiffFileName = "KDiff3-32bit-Setup_0.9.98-3.exe";
        private const string Kb3107629FileName = "VS12-KB3107629.exe";
        /// <summary>
        /// The log file name is relative, so InstallKb3107629 sets WorkingDirectory to the
        /// installer's folder and the log lands beside the installer.
        /// </summary>
        private const string Kb3107629FileParameters = "/quiet /log Kb3107629.txt";
        private const string ErrMsgSalesforceMigrationTool = "Salesforce Migration Tools installation failed.";
        private const string AntHomeEnvironmentVariable = "ANT_HOME";
        private const string PathEnvironmentVariable = "PATH";

        /// <summary>
        /// Shared by process results and Model.ExitCode: InstallWorker reports it after a
        /// successful run that needs no reboot.
        /// </summary>
        private const int ErrCodeSuccess = 0;
        /// <summary>
        /// Iso shell result meaning success with a reboot; InstallIsoShell turns it into
        /// RebootRequired, and InstallWorker also reports it as Model.ExitCode after any successful
        /// run that needs a reboot.
        /// </summary>
        private const int ErrCodeISOShellSuccessRebootRequired = 3010;
        /// <summary>
        /// The ISOShell codes here are matched in InstallWorker's ISOShellInstallationException
        /// handler; a code not listed there sets only InstallationSucceeded and ExitCode and leaves
        /// Model.ErrorMessage as it was.
        /// </summary>
        private const int ErrCodeISOShellBlocked = -2147205120;
        private const int ErrCodeISOShellBlockedRebootPending = -2147172352;
        private const int ErrCodeISOShellIncompleteRebootRequired = -2147185721;
        /// <summary>
        /// Besides its iso shell meaning, InstallWorker uses this value as the exit code for
        /// download, hash, InstallationException and unexpected failures.
        /// </summary>
        private const int ErrCodeISOShellFailedGeneral = 1603;
        private const int ErrCodeISOShellFailedIncomplete = -2147187133;
        

        /// <summary>
        /// Appended after REBOOT suppression in RepairProduct: REINSTALL=ALL reinstalls every
        /// installed feature, and the REINSTALLMODE letters ask Windows Installer to recache the
        /// package from source (v), reinstall all files (a), rewrite machine and user registry data
        /// (m, u) and recreate shortcuts (s).
        /// </summary>
        public const string ReinstallParams = "REINSTALL=ALL REINSTALLMODE=vamus";

        /// <summary>
        /// One identifier ties together the package cache folder CacheDir, the uninstall registry
        /// key written by RegisterBootstrapper and the name of the self-delete batch file.
        /// </summary>
        public const string BootstrapperGuid = "{24C06D05-8A82-4BA0-9892-F1CC931D3FD9}";
        /// <summary>
        /// Sent to the update service in DownloadTheBradaVexMsi to name the package whose latest
        /// release is wanted.
        /// </summary>
        private const string InstallerMsiPackageCode = "{485ED77B-90A5-472A-A2C5-2DDF68554114}";
        /// <summary>
        /// In the command-line uninstall/repair flow Initialize looks up installed products related
        /// to this upgrade code and takes the first one.
        /// </summary>
        public const string ProductUpgradeCode = "{2DC3E895-FDCD-4BF7-9FBA-45FE50FAEF06}";

        public const string SettingsCompanyName = "The BradaVex";
        public const string SettingsProductName = "The BradaVex";

        // Global mutex name must be the same as the one used in MSI setup.
        public const string GlobalMutexName = "Global\\TheBradaVexRunning";

        /// <summary>
        /// Readonly and passed unchanged as the first argument of GetLatestUpdateAsync.
        /// </summary>
        private readonly Guid _installerAuthenticationToken = Guid.Empty;
        /// <summary>
        /// Threshold in bytes for IsDiskSpaceEnough, which needs strictly more free space than
        /// this; it only selects the error text for a blocked iso shell install.
        /// </summary>
        private const long RequiredDiskSpace = 1610612736;

        private readonly ProcessService _processService;
        private readonly IMd5Checker _md5Checker;


        /// <summary>
        /// Sets up cancel and pause state only; paths and product data stay unset until Initialize
        /// and DownloadMsi run. _stopper starts signaled, so IsCancelled and ThrowIfCancelled pass
        /// straight through until Pause is called.
        /// </summary>
        public InstallManager(IBootstrapperModel model, IMd5Checker md5Checker, ProcessService processService)
        {
            Model = model;
            _md5Checker = md5Checker;
            _stopper = new ManualResetEvent(true);
            _cancelled = false;
            _cancelLock = new object();

            RebootRequired = false;
            IsInitialized = false;

            // The default name from settings appears in error messages until DownloadMsi or
            // Initialize replaces it with the MSI's or the installed product's name.
            ProductName = Properties.Settings.Default.DefaultProductName;
            ProductVersion = "";
            _processService = processService;
        }

        public IBootstrapperModel Model { get; private set; }
        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Full path of the running executable, set by Initialize; the cache copy and self-delete
        /// logic compare against it.
        /// </summary>
        public string ModulePath { get; private set; }
        public string ModuleDir { get; private set; }
        public string CacheModulePath { get; private set; }
        public string CacheDir { get; private set; }
        public string IsoshellFilePath { get; private set; }
        public string KDiffFilePath { get; private set; }
        public string MsiFilePath { get; private set; }
        public string SalesforceMigrationToolPath {get; private set;}
        /// <summary>
        /// True when the executable was started from CacheDir, as the registered UninstallString
        /// does; UninstallBootstrapper then keeps the running file and requests scheduled
        /// self-deletion instead of removing the folder.
        /// </summary>
        public bool IsRunningFromCache { get; private set; }
        public string ProductCode { get; private set; }
        /// <summary>
        /// Package code of the local MSI, read from its summary information; CanRepair compares it
        /// with InstalledPackageCode.
        /// </summary>
        public string MsiPackageCode { get; private set; }
        public bool IsInstalled { get; private set; }
        public string ProductName { get; private set; }
        public string ProductVersion { get; private set; }
        public string InstalledPackageCode { get; private set; }
        /// <summary>
        /// Source MSI path recorded by Windows Installer for the installed product; RepairProduct
        /// prefers it over MsiFilePath while the file still exists.
        /// </summary>
        public string InstalledMsiFilePath { get; private set; }
        public string InstalledLocation { get; private set; }
        /// <summary>
        /// Set only by UninstallBootstrapper when it ran from the cache, because a running
        /// executable cannot delete its own file; ScheduleDeleteItselfFromCache performs that
        /// removal after exit.
        /// </summary>
        public bool RequireToScheduleSelfDeleting { get; private set; }
        /// <summary>
        /// Reset at the start of each worker, raised by the iso shell result 3010 or by
        /// Installer.RebootRequired after an MSI call, and copied to Model.IsRebootRequired when a
        /// worker finishes.
        /// </summary>
        public bool RebootRequired { get; private set; }

        /// <summary>
        /// Must run before the workers and the Can* checks, which throw while IsInitialized is
        /// false. In the command-line uninstall/repair flow it throws InstallationException when
        /// neither the product nor the bootstrapper registration is found.
        /// </summary>
        public void Initialize()
        {
            var currentProcess = Process.GetCurrentProcess();
            // Modules[0] is the main module, so this is the full path of the running executable.
            ModulePath = currentProcess.Modules[0].FileName;
            ModuleDir = Path.GetDirectoryName(ModulePath);
            // Per-user cache folder, e.g. LocalApplicationData\Package Cache\{BootstrapperGuid};
            // CacheModulePath is the executable's file name inside it.
            CacheDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Package Cache", BootstrapperGuid);
            CacheModulePath = Path.Combine(CacheDir, Path.GetFileName(ModulePath));

            // Upper-casing both sides makes the comparison ignore case, since Windows paths to the
            // same file can differ in case.
            IsRunningFromCache = ModulePath.ToUpper() == CacheModulePath.ToUpper();

            IsoshellFilePath = Path.Combine(ModuleDir, IsoShellFileName);
            KDiffFilePath = Path.Combine(ModuleDir, KDiffFileName);
            MsiFilePath = Path.Combine(ModuleDir, MsiFileName);
            SalesforceMigrationToolPath = Path.Combine(ModuleDir, SalesforceMigrationToolDir);

            // Derived from Model.InstallationPath as known now; InstallWorker recomputes it right
            // before installing that component, so the path current at that moment is used.
            _salesforceMigrationToolInstallationPath = Path.Combine(Model.InstallationPath, SalesforceMigrationToolDir);
                       

            // Only the command-line uninstall/repair flow reads installed product data here; the
            // install flow gets ProductCode and installed state from DownloadMsi instead.
            if (Model.GetFlowFromCmdLine() == FlowEnum.UninstallRepair)
            {
                try
                {
                    // First() throws when no product shares the upgrade code, which falls into the
                    // catch below; with several related products only the first is used.
                    var product = ProductInstallation.GetRelatedProducts(ProductUpgradeCode).First();
                    IsInstalled = true;
                    ProductCode = product.ProductCode;
                    InstalledPackageCode = product.AdvertisedPackageCode;
                    InstalledMsiFilePath = product.InstallSource;
                    ProductName = product.ProductName;
                    ProductVersion = product.ProductVersion.ToString();
                    // A failure reading InstallLocation only blanks that value and keeps the
                    // others already read.
                    try
                    {
                        InstalledLocation = product.InstallLocation;
                    }
                    catch
                    {
                        InstalledLocation = "";
                    }
                }
                catch
                {
                    IsInstalled = false;
                    InstalledPackageCode = "";
                    InstalledMsiFilePath = "";
                    InstalledLocation = "";
                    // With the product gone but its uninstall registration left, setup still
                    // initializes so UninstallWorker can remove the registration; with neither
                    // present it stops with ERROR_GEN_FAILURE.
                    if (!IsBootstrapperInstalled())
                    {
                        Logger.LogErrorFormat("Setup can't proceed with uninstall process because {0} is not installed on your machine.", ProductName);

                        throw new InstallationException(string.Format(Properties.Resources.ErrMsgNotInstalled, ProductName),
                                                        (int)ExitCodes.ERROR_GEN_FAILURE);
                    }
                }
            }


            // Cleared here so only a later UninstallBootstrapper run can request self-deletion.
            RequireToScheduleSelfDeleting = false;


            IsInitialized = true;

        }

        /// <summary>
        /// Returns false with Model.ErrorMessage set instead of throwing. It downloads the MSI only
        /// when none sits next to the executable, reads ProductCode and the package code from it,
        /// asks Windows Installer whether that product is installed, and fills the
        /// installed-product properties or, when not installed, the name and version from the MSI.
        /// </summary>
        public async Task<bool> DownloadMsi()
        {        

            try
            {
                // OverallProgress reuses progressPercentageShift, which is zero on a fresh
                // instance.
                Model.Status = new ProcessStatus
                {
                    OverallAction = "Downloading prerequisites",
                    OverallProgress = progressPercentageShift,
                    ComponentAction = "Downloading TheBradaVex.msi",
                    ComponentProgress = 0,
                    IsComponentIndeterminate = true
                };

                // An MSI already next to the executable is used as is, with no hash check; a
                // downloaded one is verified inside DownloadTheBradaVexMsi.
                if (!File.Exists(MsiFilePath))
                {
                    await DownloadTheBradaVexMsi();
                }


                using (var db = new Database(MsiFilePath, DatabaseOpenMode.ReadOnly))
                {
                    ProductCode = db.ExecutePropertyQuery("ProductCode");
                    // In an MSI the summary Revision Number holds the package code, which
                    // CanRepair later compares with the installed package's code.
                    MsiPackageCode = db.SummaryInfo.RevisionNumber;

                    var installation = new ProductInstallation(ProductCode);
                    // Installed state comes from Windows Installer by product code, so another
                    // build with the same ProductCode also counts as installed.
                    IsInstalled = installation.IsInstalled;

                    if (IsInstalled)
                    {
                        InstalledPackageCode = installation.AdvertisedPackageCode;
                        InstalledMsiFilePath = installation.InstallSource;
                        ProductName = installation.ProductName;
                        ProductVersion = installation.ProductVersion.ToString();
                        try
                        {
                            InstalledLocation = installation.InstallLocation;
                        }
                        catch
                        {
                            InstalledLocation = "";
                        }
                    }
                    else
                    {
                        InstalledPackageCode = "";
                        InstalledMsiFilePath = "";
                        InstalledLocation = "";
                        // Without an installation, name and version come from the MSI Property
                        // table so they can be shown before installing.
                        ProductName = db.ExecutePropertyQuery("ProductName");
                        ProductVersion = db.ExecutePropertyQuery("ProductVersion");
                    }
                }
            }
            catch (DownloadFileException ex)
            {
                Logger.LogErrorFormat(ex.ToString());
                Model.InstallationSucceeded = false;
                // DownloadFileException wraps the original failure; when that failure has its own
                // inner exception, the deeper message is the one shown.
                var inner = (ex.InnerException.InnerException) ?? ex.InnerException;
                Model.ErrorMessage = string.Format(Properties.Resources.CouldNotDownloadFileError, MsiFileName, inner.Message);
                Logger.LogErrorFormat(Model.ErrorMessage);               
                return false;                
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat(ex.ToString());
                Model.InstallationSucceeded = false;
                // Any other failure, including a hash mismatch from DownloadTheBradaVexMsi or a
                // service error, uses the same template with the exception's own message.
                Model.ErrorMessage = string.Format(Properties.Resources.CouldNotDownloadFileError, MsiFileName, ex.Message);
                Logger.LogErrorFormat(Model.ErrorMessage);               
                return false;
            }

            return true;

        }

        /// <summary>
        /// Reads the iso shell's servicing Install value; a missing key, or a value of another kind
        /// or number, gives false.
        /// </summary>
        public bool ISOShellInstalled()
        {
            if (!IsInitialized)
            {
                const string errMsg = "Install manager was not initialized properly.";
                Logger.LogErrorFormat(errMsg);
                throw new Exception(errMsg);
            }

            // The key follows the bitness of this process; both paths lead to the 32-bit registry
            // data, directly or through redirection.
            var key = Is64BitProcess() ? RegIsoShellKey64 : RegIsoShellKey32;
            RegistryKey isoShellKey = Registry.LocalMachine.OpenSubKey(key);
            if (isoShellKey != null)
            {
                using (isoShellKey)
                {
                    // The kind check guards the int cast below, which would fail for a string
                    // value.
                    if (isoShellKey.GetValueKind(RegIsoShellKeyValName) == RegistryValueKind.DWord)
                    {
                        var val = (int)isoShellKey.GetValue(RegIsoShellKeyValName);
                        return (RegIsoShellKeyVal == val);
                    }
                }
            }

            return false;
        }

        public bool ISOShellCanRepair()
        {
            if (!IsInitialized)
            {
                throw new Exception("Install manager was not initialized properly.");
            }
            // Repair here only requires the installer file to be present next to the executable.
            return File.Exists(IsoshellFilePath);
        }

        private bool Is64BitProcess()
        {
            // Pointer size is 8 only in a 64-bit process; a 32-bit process on a 64-bit OS gets
            // false, which is what the registry paths here rely on.
            return IntPtr.Size == 8;
        }

        public bool CanInstall()
        {
            if (!IsInitialized)
            {
                throw new Exception("Install manager was not initialized properly.");
            }

            // Installable when DownloadMsi found no installed product and the MSI file exists.
            return !IsInstalled && !string.IsNullOrEmpty(MsiFilePath) && File.Exists(MsiFilePath);
        }

        public bool CanRemove()
        {
            if (!IsInitialized)
            {
                throw new Exception("Install manager was not initialized properly.");
            }

            // Removal is also offered when only the bootstrapper registration remains, which
            // UninstallWorker then cleans up.
            return IsInstalled || IsBootstrapperInstalled();
        }

        public bool CanRepair()
        {
            if (!IsInitialized)
            {
                throw new Exception("Install manager was not initialized properly.");
            }

            // Repair needs a source: the recorded install source, or the local MSI when it is the
            // same package. E.g. with InstalledMsiFilePath gone and both package codes equal
            // ignoring case it returns true, and RepairProduct then falls back to MsiFilePath.
            return IsInstalled && (File.Exists(InstalledMsiFilePath) || (File.Exists(MsiFilePath) && MsiPackageCode.ToUpper() == InstalledPackageCode.ToUpper()));
        }

        public string GetBootstrapperRegKeyPath()
        {
            // In a 64-bit process the key is built under Wow6432Node, so the entry lands among the
            // 32-bit uninstall entries either way, e.g.
            // SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{BootstrapperGuid}.
            return @"SOFTWARE\" + (Is64BitProcess() ? @"Wow6432Node\" : "") + @"Microsoft\Windows\CurrentVersion\Uninstall\" + BootstrapperGuid;
        }

        public bool IsBootstrapperInstalled()
        {
            // Opened read-only; the existence of the key alone counts, its values are not read.
            var key = Registry.LocalMachine.OpenSubKey(GetBootstrapperRegKeyPath(), false);
            if (key != null)
            {
                using (key)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the executable and the MSI into CacheDir, overwriting older copies, so the
        /// UninstallString and later repairs have a stable location. Skipped when already running
        /// from the cache, where source and target would be the same file.
        /// </summary>
        public void CacheBootstrapperFiles()
        {
            Logger.LogInfoFormat("Caching bootstrapper files");
            if (!IsRunningFromCache)
            {
                if (!Directory.Exists(CacheDir))
                {
                    Directory.CreateDirectory(CacheDir);
                }
                File.Copy(ModulePath, CacheModulePath, true);
                File.Copy(MsiFilePath, Path.Combine(CacheDir, MsiFileName), true);
            }
        }

        /// <summary>
        /// Writes the Add/Remove Programs entry for the bootstrapper after the MSI install. Needs
        /// ProductCode and throws when Windows Installer does not report the product installed.
        /// </summary>
        public void RegisterBootstrapper()
        {
            if (!IsInitialized)
            {
                var errMsg = "Install manager was not initialized properly.";
                Logger.LogErrorFormat(errMsg);
                throw new Exception(errMsg);
            }

            Logger.LogInfoFormat(ProductCode == null ? "ProductCode == null" : "ProductCode != null");

            // Get ProductInstallation for full product
            var productInstallation = new ProductInstallation(ProductCode);
            IsInstalled = productInstallation.IsInstalled;
            // The uninstall key is opened for writing or created when missing, so a repeated
            // registration overwrites the values instead of failing.
            if (IsInstalled)
            {
                // Write uninstall information to registry

                using (var key = Registry.LocalMachine.OpenSubKey(GetBootstrapperRegKeyPath(), true) ?? Registry.LocalMachine.CreateSubKey(GetBootstrapperRegKeyPath()))
                {
                    // Icon index 0 of the cached executable; the path is quoted so spaces survive.
                    key.SetValue("DisplayIcon", "\"" + CacheModulePath + "\",0");
                    key.SetValue("DisplayName", productInstallation.ProductName);
                    key.SetValue("DisplayVersion", productInstallation.ProductVersion.ToString());
                    key.SetValue("HelpLink", productInstallation.HelpLink);
                    key.SetValue("HelpTelephone", productInstallation.HelpTelephone);
                    key.SetValue("Publisher", productInstallation.Publisher);
                    // The two URL values are written only when the product defines them.
                    if (productInstallation.UrlInfoAbout != null)
                    {
                        key.SetValue("URLInfoAbout", productInstallation.UrlInfoAbout.ToString());
                    }
                    if (productInstallation.UrlUpdateInfo != null)
                    {
                        key.SetValue("URLUpdateInfo", productInstallation.UrlUpdateInfo.ToString());
                    }
                    Debug.Assert(productInstallation.InstallDate != null, "productInstallation.InstallDate != null");
                    // Written in the yyyyMMdd form that uninstall entries use.
                    key.SetValue("InstallDate", productInstallation.InstallDate.ToString("yyyyMMdd"));
                    // Uninstalling from the system list starts the cached copy with /u, which is
                    // why Initialize checks IsRunningFromCache.
                    key.SetValue(RegUninstallPathValue, "\"" + CacheModulePath + "\" /u");
                }
            }
            else
            {
                const string errMsg = "Can't install bootstrapper when product is not installed.";
                Logger.LogErrorFormat(errMsg);
                throw new Exception(errMsg);
            }

        }

        /// <summary>
        /// Removes the cache and registration only when the product is no longer installed;
        /// InstallWorker also calls it after a failed run, where a still-installed product leaves
        /// everything in place.
        /// </summary>
        public void UninstallBootstrapper()
        {
            if (!IsInitialized)
            {
                var errMsg = "Install manager was not initialized properly.";
                Logger.LogErrorFormat(errMsg);
                throw new Exception(errMsg);
            }

            // With a ProductCode the installed state is re-read, so a removal done just before is
            // seen; without one the current IsInstalled is kept.
            if (!string.IsNullOrEmpty(ProductCode))
            {
                // Get ProductInstallation for full product
                var productInstallation = new ProductInstallation(ProductCode);
                IsInstalled = productInstallation.IsInstalled;
            }

            if (!IsInstalled) // not a bug, bootstrapper should be unregistered when product not installed
            {
                // The running executable lives in CacheDir and cannot be deleted, so subfolders
                // and every other file are removed one by one with failures only logged, and
                // self-deletion is requested.
                if (IsRunningFromCache)
                {
                    foreach (var dir in Directory.EnumerateDirectories(CacheDir))
                    {
                        try
                        {
                            Directory.Delete(dir, true);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogInfoFormat("Delete directory {0} failed with error: {1}", dir, ex.Message);
                        }
                    }

                    foreach (var file in Directory.EnumerateFiles(CacheDir))
                    {
                        // ModulePath equals CacheModulePath here, so only the running executable
                        // is skipped.
                        if (!file.Equals(ModulePath, StringComparison.InvariantCultureIgnoreCase))
                        {
                            try
                            {
                                File.Delete(file);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogInfoFormat("Delete file {0} failed with error: {1}", file, ex.Message);
                            }
                        }
                    }

                    RequireToScheduleSelfDeleting = true;
                }
                else if (Directory.Exists(CacheDir))
                {
                    // Started from elsewhere, the whole cache folder is removed recursively; a
                    // failure is logged and the registry step still runs.
                    try
                    {
                        Directory.Delete(CacheDir, true);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogInfoFormat("Delete cache directory {0} failed with error: {1}", CacheDir, ex.Message);
                    }
                }

                {
                    var regPath = GetBootstrapperRegKeyPath();
                    try
                    {
                        // A missing key raises ArgumentException, which is only logged; other
                        // exceptions, such as InvalidOperationException for a key with subkeys,
                        // reach the caller.
                        Registry.LocalMachine.DeleteSubKey(regPath);
                    }
                    catch (ArgumentException ax)
                    {
                        Logger.LogInfoFormat("Delete registry sub key {0} failed with error: {1}", regPath, ax.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a batch file that keeps retrying to delete the cached executable until the file
        /// is gone, which happens once this process has exited and released it, then removes the
        /// cache folder and deletes itself; the batch file is started hidden in the background.
        /// </summary>
        public void ScheduleDeleteItselfFromCache()
        {
            // Path.ChangeExtension adds .bat to the GUID-named path, e.g. ...\The
            // BradaVex\Installation\{BootstrapperGuid}.bat, since the braced GUID holds no dot
            // that could pass for an extension.
            var batFile = Path.ChangeExtension(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"The BradaVex\Installation", BootstrapperGuid), ".bat");
            using (var bat = new StreamWriter(batFile))
            {
                bat.WriteLine(":Repeat");

                bat.WriteLine(string.Format("del \"{0}\"", CacheModulePath));
                bat.WriteLine(string.Format("if exist \"{0}\" goto Repeat", CacheModulePath));
                // rmdir without /s removes only an empty folder, which relies on
                // UninstallBootstrapper having cleared everything but the executable.
                bat.WriteLine(string.Format("rmdir \"{0}\"", CacheDir));
                bat.WriteLine(string.Format("del \"{0}\"", batFile));
            }

            // FileName is replaced by the batch file, so the batch file is what runs.
            var psi = new ProcessStartInfo(IsoshellFilePath)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                FileName = batFile
            };

            // The Process object is disposed at once; that does not stop the batch file, which
            // keeps running after the bootstrapper exits.
            using (Process.Start(psi))
            {
                //starting for background execution
            }
        }


        /// <summary>
        /// Dispatches on Model.GetCurrentFlow and returns as soon as the worker thread has started;
        /// WaitFor blocks until it ends. An uninstall/repair flow with UninstallActionEnum.None
        /// throws NotSupportedException.
        /// </summary>
        public void RunInstallation()
        {
            switch (Model.GetCurrentFlow())
            {
                case FlowEnum.StartInstallation:
                case FlowEnum.ContinueInstallation:
                    Logger.LogInfoFormat("Starting install flow.");
                    Install();
                    break;
                case FlowEnum.UninstallRepair:
                    if (Model.UninstallAction == UninstallActionEnum.Uninstall)
                    {
                        Logger.LogInfoFormat("Starting uninstall flow.");
                        Uninstall();
                    }
                    else if (Model.UninstallAction == UninstallActionEnum.Repair)
                    {
                        Logger.LogInfoFormat("Starting repair flow.");
                        Repair();
                    }
                    else if (Model.UninstallAction == UninstallActionEnum.None)
                    {
                        Logger.LogErrorFormat("Unsupported operation");
                        if (!string.IsNullOrEmpty(Model.ErrorMessage))
                        {
                            // A message already set in Model.ErrorMessage is preferred over the
                            // generic failure text.
                            throw new NotSupportedException(Model.ErrorMessage);    
                        }
                        throw new NotSupportedException(string.Format(Properties.Resources.ErrMsgGeneralFailure, ProductName));

                    }
                    break;

            }
        }


        /// <summary>
        /// Refuses to start while an earlier worker thread is alive.
        /// </summary>
        public void Install()
        {
            if (IsInstallationInProgress())
            {
                const string exceptionMessage = "Installation is already in progress.";
                Logger.LogErrorFormat(exceptionMessage);
                throw new Exception(exceptionMessage);
            }

            // The thread blocks on the async worker; a new Thread has no SynchronizationContext,
            // so awaits inside InstallWorker resume on pool threads while this one waits.
            // InstallWorker catches its own exceptions, so Wait normally ends without throwing.
            workerThread = new Thread(() => InstallWorker().Wait());
            workerThread.Start();
        }


        public void Uninstall()
        {
            if (IsInstallationInProgress())
            {
                const string exceptionMessage = "Uninstall process is already in progress.";
                Logger.LogErrorFormat(exceptionMessage);
                throw new Exception(exceptionMessage);
            }

            // UninstallWorker and RepairWorker are synchronous and report their result through the
            // model, not through the thread.
            workerThread = new Thread(UninstallWorker);
            workerThread.Start();
        }



        public void Repair()
        {
            if (IsInstallationInProgress())
            {
                const string exceptionMessage = "Repair process is already in progress.";
                Logger.LogErrorFormat(exceptionMessage);
                throw new Exception(exceptionMessage);
            }

            workerThread = new Thread(RepairWorker);
            workerThread.Start();
        }

       

        /// <summary>
        /// When CanRepair fails it records an error without throwing, so the run ends with
        /// InstallationSucceeded false and no new exit code. Thrown failures go to
        /// ReportMsiFailure, and completion and reboot flags are set in every case.
        /// </summary>
        public void RepairWorker()
        {
            try
            {
                if (!IsInitialized)
                {
                    var errMsg = "Install manager was not initialized properly.";
                    Logger.LogErrorFormat(errMsg);
                    throw new Exception(errMsg);
                }

                if (!IsInstalled)
                {
                    const string errMsg = "Product is not installed.";
                    Logger.LogErrorFormat(errMsg);
                    throw new Exception(errMsg);
                }

                RebootRequired = false;
                Model.InstallationSucceeded = false;
                Model.IsRetryAllowed = false;
                if (!CanRepair())
                {
                    Model.ErrorMessage = "Can't repair.";
                    Logger.LogErrorFormat(Model.ErrorMessage);
                }
                else
                {
                    Model.Status = new ProcessStatus
                    {
                        OverallAction = string.Format("Repairing {0}", ProductName),
                        OverallProgress = 85,
                        ComponentAction = "",
                        ComponentProgress = 0,
                        IsComponentIndeterminate = true
                    };

                    // RunProductAction resets progressPercentageShift and the MSI progress state
                    // before calling Windows Installer.
                    RepairProduct();

                    Model.InstallationSucceeded = true;
                    Model.ErrorMessage = "";
                }
            }
            catch (Exception ex)
            {
                ReportMsiFailure(ex);
            }

            Model.IsRebootRequired = RebootRequired;
            Model.InstallationCompleted = true;
        }

        /// <summary>
        /// Cancel stays disabled for the whole uninstall. A run proceeds when either the product or
        /// only its bootstrapper registration is present, and thrown failures are mapped by
        /// ReportMsiFailure.
        /// </summary>
        public void UninstallWorker()
        {
            try
            {
                Model.IsCancelDisabled = true;
                if (!IsInitialized)
                {
                    var errMsg = "Install manager was not initialized properly.";
                    Logger.LogErrorFormat(errMsg);
                    throw new Exception(errMsg);
                }

                if (!IsInstalled && !IsBootstrapperInstalled())
                {
                    const string errMsg = "Product is not installed.";
                    Logger.LogErrorFormat(errMsg);
                    throw new Exception(errMsg);
                }

                RebootRequired = false;
                Model.IsRetryAllowed = false;
                // While a mutex named GlobalMutexName exists the uninstall stops with a retryable
                // message and returns early, so the completion flags are set here instead of after
                // the catch.
                if (IsBradaVexRunning())
                {
                    Model.IsRebootRequired = false;
                    Model.InstallationSucceeded = false;
                    Model.IsRetryAllowed = true;
                    Model.ErrorMessage =
                        string.Format(Properties.Resources.ErrMsgMsiProcessRunningFromInstalldirFolder, ProductName,
                            InstalledLocation);
                    Model.InstallationCompleted = true;
                    return;
                }

                Model.Status = new Data.ProcessStatus
                {
                    OverallAction = "",
                    OverallProgress = 0,
                    ComponentAction = "",
                    ComponentProgress = 0,
                    IsComponentIndeterminate = true
                };

                progressPercentageShift = 85;
                Model.Status = new ProcessStatus
                {
                    OverallAction = string.Format("Uninstalling {0}", ProductName),
                    OverallProgress = progressPercentageShift,
                    ComponentAction = "",
                    ComponentProgress = 0,
                    IsComponentIndeterminate = true
                };

                // MSI removal runs only for an installed product; a leftover registration goes
                // straight to cleanup.
                if (IsInstalled)
                {
                    UninstallProduct();
                }

                progressPercentageShift = 95;
                Model.Status = new ProcessStatus
                {
                    OverallAction = "Finishing installation",
                    OverallProgress = progressPercentageShift,
                    ComponentAction = "Registering bootstrapper",
                    ComponentProgress = 0,
                    IsComponentIndeterminate = true
                };

                // Runs after the MSI removal so its refresh of IsInstalled sees the product gone
                // and actually removes the cache and registration.
                UninstallBootstrapper();

                progressPercentageShift = 100;
                Model.Status = new ProcessStatus
                {
                    OverallAction = "Finishing installation",
                    OverallProgress = progressPercentageShift,
                    ComponentAction = "Removing user settings",
                    ComponentProgress = 0,
                    IsComponentIndeterminate = true
                };

                // Does nothing unless Model.ShouldRemoveUserSettings is set.
                RemoveUserSettings();
                
                Model.InstallationSucceeded = true;
                Model.ErrorMessage = "";
            }
            catch (Exception ex)
            {
                ReportMsiFailure(ex);
            }

            Model.IsRebootRequired = RebootRequired;
            Model.InstallationCompleted = true;
        }

        /// <summary>
        /// Sets the model's failure for an uninstall or a repair that threw.
        /// </summary>
        private void ReportMsiFailure(Exception exception)
        {
            Model.InstallationSucceeded = false;
            // Windows Installer errors keep their code as Model.ExitCode, and another install
            // already running is marked retryable; a cancel or any other exception leaves ExitCode
            // unchanged, and only the latter is logged.
            var installerException = exception as InstallerException;
            if (installerException != null)
            {
                Model.ExitCode = installerException.ErrorCode;
                if (installerException.ErrorCode == (int)ExitCodes.ERROR_INSTALL_ALREADY_RUNNING)
                {
                    Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgMsiOtherInstallationInProgress,
                        ProductName);
                    Model.IsRetryAllowed = true;
                }
                else
                {
                    Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgMsiFailed, ProductName, installerException.ErrorCode);
                }
            }
            else if (exception is CancelledException)
            {
                Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgUserCancelled, ProductName);
            }
            else
            {
                Logger.LogErrorFormat(exception.ToString());
                Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgGeneralFailure, ProductName);
            }
        }

        /// <summary>
        /// Runs the install sequence: check state, load the hash list, install the iso shell if
        /// absent, cache files and install the MSI, add KB3107629 if missing, register the
        /// bootstrapper, then the optional tools. Failures up to registration end in a typed
        /// handler below that sets the message and exit code; errors caught inside the KB3107629,
        /// KDiff and migration tool steps only set Model.ErrorMessage. The finally block
        /// unregisters after a failed run and sets the completion flags.
        /// </summary>
        public async Task InstallWorker()
        {
            try
            {
                const string alreadyInstalledErrMsg = "Product is already installed.";
                const string msiNotFoundErrMsg = "Msi file is not found";
                if (!IsInitialized)
                {
                    var errMsg = "Install manager was not initialized properly.";
                    Logger.LogErrorFormat(errMsg);
                    throw new Exception(errMsg);
                }



                // IsInstalled comes from DownloadMsi, which has to run first for this check and
                // for ProductCode.
                if (IsInstalled)
                {
                    Logger.LogErrorFormat(alreadyInstalledErrMsg);
                    throw new Exception(alreadyInstalledErrMsg);
                }

                RebootRequired = false;

                Model.RestartAfterReboot = false;
                Model.IsRetryAllowed = false;

                Model.Status = new ProcessStatus
                {
                    OverallAction = "",
                    OverallProgress = 5,
                    ComponentAction = "",
                    ComponentProgress = 0,
                    IsComponentIndeterminate = true
                };

                // The file name goes into FileNotFoundException.FileName, which the handler below
                // shows to the user.
                if (!File.Exists(MsiFilePath))
                {
                    Logger.LogErrorFormat(msiNotFoundErrMsg);
                    throw new FileNotFoundException("", MsiFileName);
                }

                var localHashFile = Path.Combine(ModuleDir, HashFileName);
                var remoteHashFile = Path.Combine(InstallComponentsUrl, HashFileName);
                // The hash list is downloaded on every run, overwriting any local copy; a failure
                // ends in the DownloadFileException handler.
                await DownloadFile(remoteHashFile, localHashFile, HashFileName);

                // Must follow the hash list download: every IsFileCorrupted call below without an
                // explicit hash checks against this list.
                _md5Checker.Init(localHashFile);

                if (!ISOShellInstalled())
                {
                    Logger.LogInfoFormat("Iso shell is not installed");

                    // A local installer is reused only when its hash passes; otherwise it is
                    // deleted (File.Delete does nothing for a missing file), downloaded and
                    // checked again, and a second mismatch aborts the install.
                    if (!File.Exists(IsoshellFilePath) || _md5Checker.IsFileCorrupted(IsoshellFilePath))
                    {
                        File.Delete(IsoshellFilePath);

                        var remoteIsoshellFilePath = Path.Combine(InstallComponentsUrl, IsoShellFileName);
                        await DownloadFile(remoteIsoshellFilePath, IsoshellFilePath, IsoShellFileName);

                        if (_md5Checker.IsFileCorrupted(IsoshellFilePath))
                        {
                            throw new InvalidMd5FileException(IsoshellFilePath);
                        }
                    }

                    // 85 is the overall progress shown while the iso shell installs;
                    // InstallIsoShell disables cancelling for that time.
                    progressPercentageShift = 85;
                    Model.Status = new ProcessStatus
                    {
                        OverallAction = "Installing prerequisites",
                        OverallProgress = progressPercentageShift,
                        ComponentAction = string.Format("Installing {0}", ISOShellProductName),
                        ComponentProgress = 0,
                        IsComponentIndeterminate = true
                    };

                    InstallIsoShell();
                }

                progressPercentageShift = 90;
                Model.Status = new ProcessStatus
                {
                    OverallAction = string.Format("Installing {0}", ProductName),
                    OverallProgress = progressPercentageShift,
                    ComponentAction = "",
                    ComponentProgress = 0,
                    IsComponentIndeterminate = true
                };


                // Caching has to happen before RegisterBootstrapper writes an UninstallString and
                // icon that point at CacheModulePath.
                CacheBootstrapperFiles();
                // Windows Installer failures surface as InstallationException when the UI handler
                // captured an error text, otherwise as InstallerException, and a cancel as
                // CancelledException. The call also zeroes progressPercentageShift, so each later
                // step sets its own value.
                InstallProduct();

                // Only failures of InstallKb3107629 itself are tolerated; a failed download or
                // hash check of its installer is outside the inner try and fails the whole run.
                if (!IsKb3107629Installed())
                {
                    var localKb3107629FilePath = Path.Combine(ModuleDir, Kb3107629FileName);

                    Logger.LogInfoFormat("Kb3107629 is not installed");
                    if (!File.Exists(localKb3107629FilePath) ||
                        _md5Checker.IsFileCorrupted(localKb3107629FilePath))
                    {
                        File.Delete(localKb3107629FilePath);

                        var remoteKb3107629FilePath = Path.Combine(InstallComponentsUrl, Kb3107629FileName);
                        await DownloadFile(remoteKb3107629FilePath, localKb3107629FilePath, Kb3107629FileName);

                        if (_md5Checker.IsFileCorrupted(localKb3107629FilePath))
                        {
                            throw new InvalidMd5FileException(Kb3107629FileName);
                        }
                    }

                    progressPercentageShift = 95;
                    Model.Status = new ProcessStatus
                    {
                        OverallAction = "Installing KB3107629",
                        OverallProgress = progressPercentageShift,
                        ComponentAction = "",
                        ComponentProgress = 0,
                        IsComponentIndeterminate = true
                    };

                    // Cancel is disabled from here on; of the later steps only InstallSfdx turns
                    // it back on, when it finishes.
                    Model.IsCancelDisabled = true;
                    try
                    {
                        InstallKb3107629(localKb3107629FilePath);
                    }
                    catch (FileNotFoundException ex)
                    {
                        Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgKDiffFileNotFound, ex.FileName);
                        Logger.LogErrorFormat("Kb3107629 installation failed. Setup could not find installation file '{0}'.",
                                          ex.FileName);
                    }
                    catch (Kb3107629InstallationException ex)
                    {
                        Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgKDiffFailedErrorCode, ex.ErrorCode);
                        Logger.LogErrorFormat("Kb3107629 installation failed with error code {0}.", ex.ErrorCode);
                    }
                    catch
                    {
                        Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgKDiffFailedUnknown);
                        Logger.LogErrorFormat("Kb3107629 installation failed.");
                    }
                }


                progressPercentageShift = 100;
                Model.Status = new ProcessStatus
                {
                    OverallAction = "Finishing installation",
                    OverallProgress = progressPercentageShift,
                    ComponentAction = "Registering bootstrapper",
                    ComponentProgress = 0,
                    IsComponentIndeterminate = true
                };

                // Throws when Windows Installer does not report the product installed, which fails
                // the run.
                RegisterBootstrapper();
                // Success is fixed here; the KDiff and migration tool steps below record their
                // errors in Model.ErrorMessage without changing it.
                Model.InstallationSucceeded = true;
                Model.ErrorMessage = "";
                // 3010 when a reboot is pending, 0 otherwise.
                Model.ExitCode = RebootRequired ? ErrCodeISOShellSuccessRebootRequired : ErrCodeSuccess;

                // Unlike the KB3107629 step, download and hash failures are inside this try as
                // well, so any KDiff problem only sets the message.
                if (Model.InstallKDiff)
                {
                    Model.IsCancelDisabled = true;

                    try
                    {
                        if (!File.Exists(KDiffFilePath) ||
                            _md5Checker.IsFileCorrupted(KDiffFilePath))
                        {
                            File.Delete(KDiffFilePath);

                            var remoteKDiffFilePath = Path.Combine(InstallComponentsUrl, KDiffFileName);
                            await DownloadFile(remoteKDiffFilePath, KDiffFilePath, KDiffFileName);

                            if (_md5Checker.IsFileCorrupted(KDiffFilePath))
                            {
                                throw new InvalidMd5FileException(KDiffFileName);
                            }
                        }

                        InstallKDiff();
                    }
                    catch (FileNotFoundException ex)
                    {
                        Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgKDiffFileNotFound, ex.FileName);
                        Logger.LogErrorFormat("KDiff installation failed. Setup could not find installation file '{0}'.",
                                              ex.FileName);
                    }
                    catch (KDiffInstallationException ex)
                    {
                        Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgKDiffFailedErrorCode, ex.ErrorCode);
                        Logger.LogErrorFormat("KDiff installation failed with error code {0}.", ex.ErrorCode);
                    }
                    catch
                    {
                        Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgKDiffFailedUnknown);
                        Logger.LogErrorFormat("KDiff installation failed.");
                    }
                }

                if (Model.InstallSalesforceMigrationTool)
                {
                    Model.IsCancelDisabled = true;                    
                    // Recomputed from the current Model.InstallationPath;
                    // InstallSalesforceMigrationTool and SetSalesforceMigrationToolEnvironment
                    // both read it.
                    _salesforceMigrationToolInstallationPath = Path.Combine(Model.InstallationPath, SalesforceMigrationToolDir);

                    try
                    {
                        await InstallSalesforceMigrationTool();
                    }
                    catch (Exception ex)
                    {
                        Model.ErrorMessage = ErrMsgSalesforceMigrationTool;
                        Logger.LogErrorFormat("{0}. {1}", ErrMsgSalesforceMigrationTool, ex);
                    }
                    
                 }

                // Not wrapped like the two steps above: an exception here reaches the outer
                // handlers, which mark the run failed after the product was installed, and the
                // UninstallBootstrapper call in finally then finds the product installed and
                // leaves the registration in place.
                if (Model.InstallSfdx)
                {
                    Logger.LogInfoFormat("Installing SFDX CLI");
               
                    await InstallSfdx();               

                }
            }
            catch (FileNotFoundException ex)
            {
                Model.InstallationSucceeded = false;
                Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgFileNotFound, ProductName, ex.FileName);
                Model.ExitCode = (int)ExitCodes.ERROR_FILE_NOT_FOUND;
                Logger.LogErrorFormat("{0} Setup could not find installation file '{1}'", ProductName, ex.FileName);
            }
            catch (InstallerException ex)
            {
                // Reached only when the UI handler recorded no error text, since InstallProduct
                // otherwise throws InstallationException instead.
                Model.InstallationSucceeded = false;
                Model.ExitCode = ex.ErrorCode;
                if (ex.ErrorCode == (int)ExitCodes.ERROR_INSTALL_ALREADY_RUNNING)
                {
                    Model.IsRetryAllowed = true;
                    Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgMsiOtherInstallationInProgress,
                        ProductName);
                    Logger.LogErrorFormat("There are other installations in progress.");
                }
                else
                {
                    Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgMsiFailed, ProductName, ex.ErrorCode);
                    Logger.LogErrorFormat("{0} installation failed. MSI error code is {1}", ProductName, ex.ErrorCode);
                }
            }
            catch (ISOShellInstallationException ex)
            {
                Model.InstallationSucceeded = false;
                Model.ExitCode = ex.ErrorCode;
                switch (ex.ErrorCode)
                {
                    case ErrCodeISOShellBlocked:
                        // Could be block by other msi instalations
                        if (IsMsiExecFree(TimeSpan.Zero))
                        {
                            // A zero wait only polls the installer mutex; when it is free another
                            // install is not the blocker, and the text depends on whether the
                            // install path's drive has more than RequiredDiskSpace free.
                            if (!IsDiskSpaceEnough(Model.InstallationPath))
                            {
                                Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgISOShellBlocked, ProductName, ISOShellProductName);
                                Logger.LogErrorFormat("{0} installation failed. MSI error code is {1}. ErrorMessage : {2}", ProductName, ex.ErrorCode, Model.ErrorMessage);
                            }
                            else
                            {
                                Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgISOShellBlockedWithError80044000, ProductName, ISOShellProductName);
                                Logger.LogErrorFormat("{0} installation failed. MSI error code is {1}. ErrorMessage : {2}", ProductName, ex.ErrorCode, Model.ErrorMessage);
                            }
                        }
                        else
                        {
                            // The mutex is held, so the message names another running
                            // installation.
                            Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgISOShellBlockedOtherInstallInProgr, ProductName);
                            Logger.LogErrorFormat("{0} failed to install prerequisites. There are other installations in progress.", ProductName);
                        }

                        // Every blocked case may be retried.
                        Model.IsRetryAllowed = true;

                        break;
                    case ErrCodeISOShellBlockedRebootPending:
                        // Could be block by changes pending reboot
                        Logger.LogErrorFormat("{0} failed to install prerequisites. {1} Installation is blocked by changes pending reboot.", ProductName, ISOShellProductName);
                        Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgISOShellBlockedRebootPending, ProductName, ISOShellProductName);
                        // Both reboot cases set RestartAfterReboot and RebootRequired, which the
                        // finally block copies to Model.IsRebootRequired.
                        Model.RestartAfterReboot = true;
                        RebootRequired = true;
                        break;
                    case ErrCodeISOShellIncompleteRebootRequired:
                        Logger.LogErrorFormat("Reboot is required to finish {0} installation.", ISOShellProductName);
                        Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgISOShellIncompleteRebootRequired, ProductName, ISOShellProductName);
                        Model.RestartAfterReboot = true;
                        RebootRequired = true;
                        break;
                    case ErrCodeISOShellFailedGeneral:
                        Logger.LogErrorFormat("{0} Setup failed to install prerequisites. {1} Installation failed with error code {2}.", ProductName, ISOShellProductName, ex.ErrorCode);
                        Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgISOShellFailed, ProductName, ISOShellProductName, ex.ErrorCode);
                        break;
                    case ErrCodeISOShellFailedIncomplete:
                        Logger.LogErrorFormat("{0} Setup failed to install prerequisites. {1} Installation failed with error code {2}.", ProductName, ISOShellProductName, ex.ErrorCode);
                        Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgISOShellFailed, ProductName, ISOShellProductName, ex.ErrorCode);
                        break;
                }

            }
            catch (CancelledException)
            {
                Model.InstallationSucceeded = false;
                Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgUserCancelled, ProductName);
                Model.ExitCode = (int)ExitCodes.ERROR_INSTALL_USEREXIT;
            }
            catch (InstallationException ex)
            {
                // InstallationException carries user-facing text, such as the error text captured
                // by MsiExternalUIHandler, and is shown as is.
                Model.InstallationSucceeded = false;
                Model.ErrorMessage = ex.Message;
                Model.ExitCode = ErrCodeISOShellFailedGeneral;
            }
            catch (InvalidMd5FileException ex)
            {
                Model.InstallationSucceeded = false;
                Model.ErrorMessage = string.Format(Properties.Resources.InvalidFileMd5ErrorMassage, ex.Filename);
                Model.ExitCode = ErrCodeISOShellFailedGeneral;
            }
            catch (DownloadFileException ex)
            {
                // Same unwrapping as in DownloadMsi; ex.Filename is the local file name of the
                // failed download.
                var inner = (ex.InnerException.InnerException) ?? ex.InnerException;
                Logger.LogErrorFormat(inner.ToString());
                Model.InstallationSucceeded = false;
                Model.ErrorMessage = string.Format(Properties.Resources.CouldNotDownloadFileError, ex.Filename, inner.Message);
                Model.ExitCode = ErrCodeISOShellFailedGeneral;
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat(ex.ToString());
                Model.InstallationSucceeded = false;
                Model.ErrorMessage = string.Format(Properties.Resources.ErrMsgGeneralFailure, ProductName);                
                Model.ExitCode = ErrCodeISOShellFailedGeneral;
            }
            finally
            {
                // Failed runs drop the bootstrapper cache and registration unless the product
                // itself is installed; completion is signalled after the reboot flag is copied.
                if (!Model.InstallationSucceeded)
                {
                    UninstallBootstrapper();
                }
                Model.IsRebootRequired = RebootRequired;
                Model.InstallationCompleted = true;
            }
        }


        /// <summary>
        /// Downloads or reuses the bitness-specific installer through DownloadComponent and runs it
        /// through ProcessService; a download, hash or run failure propagates to InstallWorker.
        /// Cancel is re-enabled when it finishes, whatever the result.
        /// </summary>
        private async Task InstallSfdx()
        {
           var sfdxInstallFileName = Is64BitProcess() ? Sfdx64InstallFile : Sfdx32InstallFile;
           var remoteUrl = Path.Combine(InstallComponentsUrl, sfdxInstallFileName);
           var localFile = Path.Combine(ModuleDir, sfdxInstallFileName);
           Logger.LogInfoFormat("installing {0}", sfdxInstallFileName);
           try
           {
               Model.IsCancelDisabled = true;
               await DownloadComponent(remoteUrl, localFile, sfdxInstallFileName);
               _processService.RunProcess(localFile);               
           }
           finally {
               Model.IsCancelDisabled = false;
           }
            
           
        }

        /// <summary>
        /// Reuses a local file whose hash passes; otherwise deletes it, downloads it and throws
        /// InvalidMd5FileException with the full local path when the fresh copy fails the check.
        /// </summary>
        private async Task DownloadComponent(string componentUrl, string componentFilePath, string componentDescription)
        {           
            
            if (!File.Exists(componentFilePath) || _md5Checker.IsFileCorrupted(componentFilePath))
            {
                File.Delete(componentFilePath);
                await DownloadFile(componentUrl, componentFilePath, componentDescription);

                if (_md5Checker.IsFileCorrupted(componentFilePath))
                {
                    throw new InvalidMd5FileException(componentFilePath);
                }
            }            
            
        }

        /// <summary>
        /// Only chooses between two error texts in InstallWorker. Any exception, such as a path
        /// DriveInfo cannot map to a drive, is logged and counts as not enough space.
        /// </summary>
        private bool IsDiskSpaceEnough(string driveName)
        {

            try
            {
                var driveInfo = new DriveInfo(driveName);
                // Free space exactly equal to RequiredDiskSpace still counts as not enough.
                return driveInfo.AvailableFreeSpace > RequiredDiskSpace;
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat(string.Format("IsDiskSpaceEnough error: {0}", ex));                
            }

            return false;
        }

        private void UninstallProduct()
        {
            // Sets the product to Absent with REMOVE=ALL; REMOVEUSERSETTINGS passes the user's
            // choice to the package as 1 or 0, and REBOOT=ReallySuppress keeps Windows Installer
            // from rebooting, leaving that to RebootRequired.
            RunProductAction("Uninstalling {0}", () => Installer.ConfigureProduct(ProductCode, 0, InstallState.Absent,
                string.Format("REBOOT=\"ReallySuppress\" REMOVE=ALL REMOVEUSERSETTINGS={0}", Model.ShouldRemoveUserSettings ? "1" : "0")));
        }

        private void RepairProduct()
        {
            // Prefers the recorded install source and falls back to the local MSI, matching the
            // two cases CanRepair accepts.
            var source = File.Exists(InstalledMsiFilePath) ? InstalledMsiFilePath : MsiFilePath;
            RunProductAction("Repairing {0}", () => Installer.InstallProduct(source, "REBOOT=\"ReallySuppress\" " + ReinstallParams));
        }

        /// <summary>
        /// Runs a Windows Installer call on the product with the external UI handler, which reports
        /// progress and cancels.
        /// </summary>
        private void RunProductAction(string logFormat, Action installerCall)
        {
            try
            {
                Logger.LogInfoFormat(logFormat, ProductName);
                // Resets the progress state that MsiExternalUIHandler reads and writes, so nothing
                // carries over from an earlier MSI call.
                progressPercentageShift = 0;
                cancelRequested = false;
                ticksPerData = 0;
                executingScript = false;
                progrPos = 0;
                progrSign = 1;
                progrTotal = 1;
                _installationException = null;

                // Checks cancel before starting and blocks here while paused.
                ThrowIfCancelled();
                // With the internal UI silent, every message in the mask below reaches
                // MsiExternalUIHandler.
                Installer.SetInternalUI(InstallUIOptions.Silent);
                Installer.SetExternalUI(MsiExternalUIHandler,                 
                    InstallLogModes.FatalExit |
                    InstallLogModes.Error |
                    InstallLogModes.Warning |
                    InstallLogModes.User |
                    InstallLogModes.Info |
                    InstallLogModes.ResolveSource |
                    InstallLogModes.OutOfDiskSpace |
                    InstallLogModes.ActionStart |
                    InstallLogModes.ActionData |                   
                    InstallLogModes.CommonData |
                    InstallLogModes.PropertyDump |
                    InstallLogModes.Verbose |
                    InstallLogModes.ExtraDebug |
                    InstallLogModes.LogOnlyOnError);

                installerCall();
            }
            catch (InstallCanceledException)
            {
                // Windows Installer raises InstallCanceledException after the handler returns
                // Cancel; it becomes CancelledException, which ReportMsiFailure reports as a user
                // cancel.
                throw new CancelledException();
            }
            finally
            {
                // Assigned, not ORed as in InstallProduct, so the installer's answer replaces any
                // earlier reboot flag of this run.
                RebootRequired = Installer.RebootRequired;
            }
        }

        /// <summary>
        /// Deletes the product's local and roaming per-user folders, its CommonApplicationData
        /// folder and its HKCU key tree, each time also removing the parent when it is left empty;
        /// the helpers swallow failures.
        /// </summary>
        public void RemoveUserSettings()
        {
            if (Model.ShouldRemoveUserSettings)
            {
                Logger.LogInfoFormat("Removing user settings");

                // E.g. LocalApplicationData\The BradaVex\The BradaVex; the outer The BradaVex
                // folder goes too when nothing else is left in it.
                var path = System.IO.Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "The BradaVex", "The BradaVex");
                
                Logger.LogInfoFormat("Removing user settings from '{0}'", path);
                DeleteDirectoryAndParentIfEmpty(path);

                path = System.IO.Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                        "The BradaVex", "The BradaVex");
                
                Logger.LogInfoFormat("Removing user settings from '{0}'", path);
                DeleteDirectoryAndParentIfEmpty(path);

                path = System.IO.Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        "TheBradaVex");
                
                Logger.LogInfoFormat("Removing user settings from '{0}'", path);
                DeleteDirectoryAndParentIfEmpty(path);

                // Path.Combine joins the registry segments with backslashes, giving Software\The
                // BradaVex\The BradaVex.
                var registryPath = System.IO.Path.Combine("Software", "The BradaVex", "The BradaVex");
                RegistryKey usersRootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                try
                {
                    Logger.LogInfoFormat("Removing registry key '{0}'", registryPath);
                    DeleteRegKeyAndParentWhenEmpty(Registry.CurrentUser, registryPath);

                }
                finally
                {
                    if (usersRootKey != null)
                    {
                        usersRootKey.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for any exception and true otherwise, including when the folder did not
        /// exist.
        /// </summary>
        private bool DeleteDirectoryAndParentIfEmpty(string directory)
        {
            try
            {
                if (Directory.Exists(directory))
                {
                    Directory.Delete(directory, true);
                }

                var parent = System.IO.Path.GetDirectoryName(directory);
                // The parent is deleted non-recursively and only when it holds no file or folder,
                // so other data beside the product folder survives.
                if (Directory.Exists(parent) && Directory.EnumerateFileSystemEntries(parent).ToList().Count == 0)
                {
                    Directory.Delete(parent);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the key tree, ignoring a missing key, then the parent if empty.
        /// Path.GetDirectoryName on Software\The BradaVex\The BradaVex yields Software\The
        /// BradaVex.
        /// </summary>
        bool DeleteRegKeyAndParentWhenEmpty(RegistryKey rootKey, string subKey)
        {
            try
            {
                rootKey.DeleteSubKeyTree(subKey, false);
                var parent = System.IO.Path.GetDirectoryName(subKey);
                if (!string.IsNullOrEmpty(parent))
                {
                    // Non-recursive delete: a parent that still has subkeys throws
                    // InvalidOperationException and stays, giving false; ArgumentException is
                    // treated as nothing to delete.
                    rootKey.DeleteSubKey(parent, false);
                }

                return true;
            }
            catch (ArgumentException)
            {
                return true;
            }
            catch (InvalidOperationException)
            {
                // Sub key has sub keys
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Asks the update service for the latest release, downloads it to MsiFilePath and checks
        /// it against the MD5 the service returned; the hash list is not used here because
        /// InstallWorker loads it later.
        /// </summary>
        private async Task DownloadTheBradaVexMsi()
        {
            Model.Status = new ProcessStatus
            {
                OverallAction = "Downloading prerequisites",
                OverallProgress = progressPercentageShift,
                ComponentAction = "Download",
                ComponentProgress = 10.0m,
                IsComponentIndeterminate = true
            };

            var binding = new BasicHttpBinding();
            // Transport security makes the service call go over HTTPS.
            binding.Security.Mode = BasicHttpSecurityMode.Transport;
            var endpointAddress = new EndpointAddress(AutoUpdaterServiceUrl);

            var client = new AutoUpdaterServiceClient(binding, endpointAddress);           
            
            // The release channel is passed as the enum member's name.
            var updateInfo = await client.GetLatestUpdateAsync(_installerAuthenticationToken, InstallerMsiPackageCode, ProductVersionType.Release.ToString());

            await DownloadFile(updateInfo.UpdateFileLink, MsiFilePath, MsiFileName);

            if (_md5Checker.IsFileCorrupted(MsiFilePath, updateInfo.UpdateFileMd5))
            {
                throw new InvalidMd5FileException(MsiFileName);
            }
        }


        /// <summary>
        /// Installs the MSI into Model.InstallationPath with the same handler setup as
        /// RunProductAction. On failure it logs drive details and rethrows, replacing an
        /// InstallerException with the error text the UI handler captured when there is one.
        /// </summary>
        private void InstallProduct()
        {
            try
            {
                Logger.LogInfoFormat("Installing {0}", ProductName);
                progressPercentageShift = 0;
                cancelRequested = false;
                ticksPerData = 0;
                executingScript = false;
                progrPos = 0;
                progrSign = 1;
                progrTotal = 1;
                _installationException = null;

                ThrowIfCancelled();
                Installer.SetInternalUI(InstallUIOptions.Silent);
                Installer.SetExternalUI(MsiExternalUIHandler,
                    InstallLogModes.FatalExit |
                    InstallLogModes.Error |
                    InstallLogModes.Warning |
                    InstallLogModes.User |
                    InstallLogModes.Info |
                    InstallLogModes.ResolveSource |
                    InstallLogModes.OutOfDiskSpace |
                    InstallLogModes.ActionStart |
                    InstallLogModes.ActionData |
                    InstallLogModes.CommonData |
                    InstallLogModes.PropertyDump |
                    InstallLogModes.Verbose |
                    InstallLogModes.ExtraDebug |
                    InstallLogModes.LogOnlyOnError);

                // E.g. InstallationPath C:\Apps\X with a desktop shortcut gives
                // REBOOT="ReallySuppress" INSTALLDIR="C:\Apps\X" CREATEDESKTOPSHORTCUT="1"; the
                // quotes keep paths with spaces intact.
                string action = string.Format("REBOOT=\"ReallySuppress\" INSTALLDIR=\"{0}\" CREATEDESKTOPSHORTCUT=\"{1}\"",
                    Model.InstallationPath, Model.CreateDesktopShortcut ? "1" : "0");

                Installer.InstallProduct(MsiFilePath, action);
            }
            catch (InstallCanceledException)
            {
                Logger.LogErrorFormat("User cancelled installation");
                throw new CancelledException();
            }
            catch (InstallerException ex)
            {
                LogDiskProperties();
                if (_installationException != null)
                {
                    Logger.LogErrorFormat("Msi installation exception. Error: {0}", _installationException);
                    // The captured InstallationException holds the Windows Installer error text,
                    // which InstallWorker shows directly instead of the generic MSI failure
                    // message.
                    throw _installationException;
                }
                Logger.LogErrorFormat("General Msi exception. Error: {0}", ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                LogDiskProperties();
                Logger.LogErrorFormat("General Msi exception. Error: {0}", ex);
                throw;
            }
            finally
            {
                // ORed so a reboot already required by the iso shell is kept.
                RebootRequired |= Installer.RebootRequired;
            }
        }

        /// <summary>
        /// Logs the type of every drive and, for ready drives, format and space; any exception is
        /// logged and swallowed so this diagnostic never replaces the error being rethrown.
        /// </summary>
        private static void LogDiskProperties()
        {
            try
            {
                var allDrives = DriveInfo.GetDrives();
                foreach (var drive in allDrives)
                {
                    Logger.LogInfoFormat("Drive {0}, File type: {1}", drive.Name, drive.DriveType);
                    if (drive.IsReady == true)
                    {
                        Logger.LogInfoFormat("File system: {0}, \n Available space to current user: {1} bytes, \n Total available space: {2} bytes, \n Total size of drive: {3} bytes.", drive.DriveFormat, drive.AvailableFreeSpace, drive.TotalFreeSpace, drive.TotalSize);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("LogDiskProperties thrown with exception: {0}.", ex.Message);
            }                
        }

        /// <summary>
        /// Callback for each message Windows Installer sends in the registered mask. It logs
        /// non-progress messages, answers Cancel once after cancellation, keeps a tick count for
        /// the script execution phase and turns it into the component progress of Model.Status, and
        /// stores Error and OutOfDiskSpace text in _installationException for InstallProduct.
        /// </summary>
        private MessageResult MsiExternalUIHandler(InstallMessage messageType, 
            Record messageRecord, 
            MessageButtons buttons, 
            MessageIcon icon, 
            MessageDefaultButton defaultButton)
        {
            // Empty records carry nothing to log or track and are acknowledged.
            if (messageRecord == null || messageRecord.FieldCount == 0)
            {
                return MessageResult.OK;
            }

            if (messageType != InstallMessage.Progress) //Progress is too verbose
            {
                Logger.LogInfoFormat("Action: {0}. Value: {1}", messageType, messageRecord);
            }


            bool updateStatus = false;
            var componentAction = string.Empty;


            // check is user cancelled
            if (IsCancelled() && !cancelRequested)
            {
                // IsCancelled waits on _stopper, so a pause holds Windows Installer inside this
                // callback. cancelRequested makes Cancel the answer only once per MSI call; later
                // messages get OK.
                cancelRequested = true;
                Logger.LogInfoFormat("User cancelled MSI installation");
                updateStatus = true;
                return MessageResult.Cancel;
            }

            switch (messageType)
            {
                case InstallMessage.ActionData:
                    // After an ActionType record enabled it, each data message moves the position
                    // by ticksPerData in the current direction.
                    if (executingScript && ticksPerData != 0)
                    {
                        progrPos += progrSign*ticksPerData;
                        updateStatus = true;
                    }
                    break;

                case InstallMessage.ActionStart:
                    // A new action ends the previous action's per-data increment; field 2 is the
                    // action's description, shown as the component action.
                    ticksPerData = 0;
                    updateStatus = true;
                    if (messageRecord.FieldCount > 1)
                    {
                        componentAction = messageRecord.GetString(2);
                    }
                    break;

                case InstallMessage.Progress:
                    // Field 1 of a progress record gives its kind; the other fields depend on it.
                    switch ((ProgressRecordType) messageRecord.GetInteger(1))
                    {
                        case ProgressRecordType.Reset:
                            // Reset starts a new bar: field 2 is the total ticks, field 3 the
                            // direction and field 4 the step. Only the Execution step turns
                            // tracking on; Preparing turns it off and other steps leave it.
                            switch ((InstallStep) messageRecord.GetInteger(4))
                            {
                                case InstallStep.Preparing:
                                    executingScript = false;
                                    break;
                                case InstallStep.Execution:
                                    executingScript = true;
                                    progrTotal = messageRecord.GetInteger(2);
                                    switch ((ProgressDirection) messageRecord.GetInteger(3))
                                    {
                                        case ProgressDirection.Forward:
                                            progrSign = 1;
                                            progrPos = 0;
                                            break;

                                        // Backward progress counts down from the total to zero.
                                        case ProgressDirection.Backward:
                                            progrSign = -1;
                                            progrPos = progrTotal;
                                            break;
                                    }
                                    break;
                            }

                            updateStatus = true;
                            break;

                        case ProgressRecordType.ActionType:
                            // ActionData say objet count for that action (ex. ticks = 20480, taskdata = objectCount*ticksPerObject)
                            if (executingScript && messageRecord.GetInteger(3) == 1)
                            {
                                // Field 3 equal to 1 means each following ActionData message
                                // stands for field 2 ticks; the value is cleared at the next
                                // ActionStart.
                                ticksPerData = messageRecord.GetInteger(2);
                            }
                            break;

                        case ProgressRecordType.Ticks:
                            if (executingScript)
                            {
                                // Field 2 is an explicit tick increment; a zero increment does not
                                // trigger a status update.
                                progrPos += progrSign*messageRecord.GetInteger(2);
                                updateStatus = (messageRecord.GetInteger(2) != 0);
                            }
                            break;

                        case ProgressRecordType.ActionTotal:
                            if (executingScript)
                            {
                                // ActionTotal adds the ticks the current action will need to the
                                // total, lengthening the bar.
                                progrTotal += messageRecord.GetInteger(2);
                                updateStatus = (messageRecord.GetInteger(2) != 0);
                            }
                            break;
                    }
                    break;


                case InstallMessage.Initialize:
                    // A new MSI run clears the tracking state; a zero total makes the percentage
                    // below read 100 until a Reset supplies a real total.
                    cancelRequested = false;
                    ticksPerData = 0;
                    executingScript = false;
                    progrPos = 0;
                    progrSign = 1;
                    progrTotal = 0;
                    _installationException = null;
                    break;

                case InstallMessage.Error:
                    // Removes every match of Error, a space, digits and the one character after
                    // them, so Error 1234. Text logs and shows as " Text"; field 1 is kept as the
                    // error code.
                    var error = Regex.Replace(messageRecord.ToString(), @"Error\s(\d)+.", string.Empty, RegexOptions.IgnoreCase);
                    Logger.LogErrorFormat(error);
                    _installationException = new InstallationException(error, messageRecord.GetInteger(1));
                    break;

                case InstallMessage.OutOfDiskSpace:
                    // Out-of-disk-space text is stored unfiltered; a later Error message replaces
                    // it.
                    _installationException = new InstallationException(messageRecord.ToString(), messageRecord.GetInteger(1));
                    break;

                case InstallMessage.User:
                    break;

            }

            if (updateStatus)
            {
                if (executingScript)
                {
                    // Computed in double so progrPos*100 cannot overflow an int; e.g. progrPos 512
                    // of progrTotal 2048 gives 25, and a total of zero or less gives 100.
                    var progress = progrTotal > 0 ? (int)(progrPos*100.0/progrTotal) : 100;
                    // Values above 100, which occur when ticks outrun the announced total, are
                    // skipped instead of shown.
                    if (progress <= 100)
                    {
                        // Keeps the overall action and progress set by the worker and replaces
                        // only the component part, which is no longer indeterminate.
                        Model.Status = new ProcessStatus
                        {
                            OverallAction = Model.Status.OverallAction,
                            OverallProgress = Model.Status.OverallProgress,
                            ComponentProgress = progress,
                            ComponentAction = componentAction,
                            IsComponentIndeterminate = false
                        };
                    }
                }
                else
                {
                    // Outside the execution phase a status change is only logged.
                    Logger.LogInfoFormat("Launching msi package...");
                }
            }
            return MessageResult.OK;
        }

        /// <summary>
        /// Runs the iso shell installer silently, with cancelling disabled until it returns. Exit
        /// code 0 passes, 3010 sets RebootRequired, and any other code throws
        /// ISOShellInstallationException carrying that code for InstallWorker's switch.
        /// </summary>
        private void InstallIsoShell()
        {
            Model.IsCancelDisabled = true;

            try
            {
                var parsedParameters = string.Format(IsoShellParams,
                                                     Path.Combine(
                                                         Environment.GetFolderPath(
                                                             Environment.SpecialFolder.LocalApplicationData),
                                                         @"The BradaVex\Installation"));

                var psi = new ProcessStartInfo(IsoshellFilePath)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    Arguments = parsedParameters                    
                };

                Logger.LogInfoFormat("Installing Iso shell");
                int returnCode = _processService.RunProcess(psi);
                switch (returnCode)
                {
                    case ErrCodeSuccess:
                        break;
                    case ErrCodeISOShellSuccessRebootRequired:
                        Logger.LogErrorFormat("Iso shell required a reboot");
                        RebootRequired = true;
                        break;
                    default:
                        throw new ISOShellInstallationException("", returnCode);
                }

            }
            finally
            {
                Model.IsCancelDisabled = false;
            }
        }


        public static bool IsMsiExecFree(TimeSpan maxWaitTime)
        {
            Mutex mutex = null;

            bool free = false;
            try
            {
                // Windows Installer holds this global mutex while an installation runs. A missing
                // mutex counts as free; when the wait succeeds the mutex is released at once, so
                // nothing stays held after the check.
                mutex = Mutex.OpenExisting("Global\\_MSIExecute", System.Security.AccessControl.MutexRights.Synchronize | System.Security.AccessControl.MutexRights.Modify);
                free = mutex.WaitOne(maxWaitTime, false);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                free = true;
            }
            catch (ObjectDisposedException)
            {
                free = true;
            }
            finally
            {
                if (mutex != null)
                {
                    if (free)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }

            return free;
        }

        /// <summary>
        /// True whenever a mutex named GlobalMutexName exists; the opened handle is disposed
        /// straight away.
        /// </summary>
        public bool IsBradaVexRunning()
        {
            Mutex mutex = null;
            try
            {
                return Mutex.TryOpenExisting(GlobalMutexName, out mutex);
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.Dispose();
                }
            }
        }

        /// <summary>
        /// The current worker; Cancel and WaitFor clear it after joining.
        /// </summary>
        private Thread workerThread;

        public void Pause()
        {
            // Unsignals _stopper: the worker blocks at its next IsCancelled or ThrowIfCancelled
            // call, which includes every non-empty MSI message handled by MsiExternalUIHandler.
            _stopper.Reset();
        }

        public void Resume()
        {
            _stopper.Set();
        }

        public void Cancel()
        {
            // The flag is set under the lock, then the caller blocks until the worker thread ends;
            // the worker sees the flag at its next cancellation check, such as the next MSI
            // message or the start of an MSI call.
            lock (_cancelLock)
            {
                _cancelled = true;
            }

            if (workerThread != null)
            {
                workerThread.Join();
                workerThread = null;
            }
        }

        public bool IsCancelled()
        {
            // Blocks while paused before reading the flag.
            _stopper.WaitOne();
            lock (_cancelLock)
            {
                return _cancelled;
            }
        }

        public void ThrowIfCancelled()
        {
            _stopper.WaitOne();
            // Same pause gate as IsCancelled, but a set flag throws CancelledException.
            lock (_cancelLock)
            {
                if (_cancelled)
                {
                    throw new CancelledException();
                }
            }
        }

        public void WaitFor()
        {
            // Blocks the caller until the current worker finishes and forgets it; returns at once
            // when no worker was started.
            if (workerThread != null)
            {
                workerThread.Join();
                workerThread = null;
            }
        }

        public bool IsInstallationInProgress()
        {
            // A thread that has ended, or was never started, counts as idle.
            return workerThread != null && workerThread.IsAlive;
        }

        private bool CheckSalesforceMigrationToolInstalled()
        {
            // Only the existence of the target folder counts.
            return Directory.Exists(_salesforceMigrationToolInstallationPath);
        }

        /// <summary>
        /// Tries three registry places in turn and accepts the first one whose folder holds
        /// KDiffExecutable; any exception returns false without logging.
        /// </summary>
        private bool CheckKDiffIsInstalled()
        {
            try
            {
                using (RegistryKey machineRootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    using (RegistryKey regKey = machineRootKey.OpenSubKey(RegKDiffExtension64Key))
                    {
                        if (regKey != null)
                        {
                            var installdir = regKey.GetValue(RegKDiffExtension64InstallDir);
                            if (installdir != null && File.Exists(Path.Combine(installdir.ToString(), KDiffExecutable)))
                            {
                                return true;
                            }

                        }
                    }
                }
                // Registry.LocalMachine follows this process's registry view, so in a 32-bit
                // process the read is redirected to the 32-bit data; the unnamed default value
                // holds the folder.
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(RegKDiffSoftwareKey))
                {
                    if (regKey != null)
                    {
                        var installdir = regKey.GetValue(null);
                        if (installdir != null && File.Exists(Path.Combine(installdir.ToString(), KDiffExecutable)))
                        {
                            return true;
                        }
                    }
                }
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(RegKDiffUninstallKey))
                {
                    if (regKey != null)
                    {
                        var uninstallString = regKey.GetValue(RegUninstallPathValue);
                        // The folder of the uninstaller named by UninstallString must hold
                        // KDiffExecutable.
                        if (uninstallString != null && File.Exists(Path.Combine(Path.GetDirectoryName(uninstallString.ToString()), KDiffExecutable)))
                        {
                            return true;
                        }
                    }
                }

            }
            catch
            {
                return false;
            }

            Logger.LogInfoFormat("KDiff is not installed");
            return false;
        }

        public bool IsKDiffInstalled
        {
            get
            {
                // Each read queries the registry and file system again; the other Is*Installed
                // properties also recompute on every read.
                return CheckKDiffIsInstalled();
            }

        }

        public bool IsSalesforceMigrationToolInstalled
        {
            get
            {
                return CheckSalesforceMigrationToolInstalled();
            }

        }

        public bool IsAntInstalled
        {
            get
            {
                return CheckAntInstalled();
            }
        }

        public bool IsSfdxCliInstalled
        {
            get
            {
                return CheckSfdxCliInstalled();
            }

        }

    
        private bool CheckSfdxCliInstalled()
        {            
            // Starts sfdx.exe with output redirected and no window; exit code 0 counts as
            // installed. Every read of IsSfdxCliInstalled starts this process.
            var psi = new ProcessStartInfo(SfdxExe)
            {
                RedirectStandardOutput = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            int returnCode = _processService.RunProcess(psi);

            if (returnCode == ErrCodeSuccess)
            {
                return true;
            }
            return false;
        }

       /// <summary>
       /// Runs the KDiff installer through ProcessService. Success and success-with-reboot pass,
       /// but the reboot result does not set RebootRequired; any other code throws
       /// KDiffInstallationException, which InstallWorker turns into a message.
       /// </summary>
       public void InstallKDiff()
        {           
            Logger.LogInfoFormat("Installing KDiff");
            var returnCode = _processService.RunProcess(KDiffFilePath);
            switch (returnCode)
            {
                case (int)ExitCodes.ERROR_SUCCESS:                
                case (int)ExitCodes.ERROR_SUCCESS_REBOOT_REQUIRED:
                    break;
                default:
                    throw new KDiffInstallationException("", returnCode);
            }
            
        }

       /// <summary>
       /// Stages the component in ModuleDir\Ant, downloading and extracting AntComponent only when
       /// that folder is missing, then copies the staging folder into the install path and sets
       /// ANT_HOME and PATH for the machine.
       /// </summary>
       public async Task InstallSalesforceMigrationTool()
       {
           if (!Directory.Exists(SalesforceMigrationToolPath))
           {
               var localFile = Path.Combine(ModuleDir, AntComponent);
               var remoteLocation = Path.Combine(InstallComponentsUrl, AntComponent);
               await DownloadFile(remoteLocation, localFile, "Salesforce Migration Tool");
               // Checked against the hash list loaded in InstallWorker; unlike DownloadComponent,
               // the archive is downloaded whenever the staging folder is missing, even if a local
               // zip exists.
               if (_md5Checker.IsFileCorrupted(localFile))
               {
                   throw new InvalidMd5FileException(AntComponent);
               }
               // ExtractToDirectory creates the staging folder, which does not exist at this
               // point.
               ZipFile.ExtractToDirectory(localFile, SalesforceMigrationToolPath);
           }
           CopyFilesRecursively(new DirectoryInfo(SalesforceMigrationToolPath), new DirectoryInfo(_salesforceMigrationToolInstallationPath));          
           SetSalesforceMigrationToolEnvironment();
       }

        private void SetSalesforceMigrationToolEnvironment()
        {
            const char delimiter = ';';
            // E.g. an install path D:\App\Ant gives D:\App\Ant\bin.
            var antLocation = string.Format(@"{0}\bin", _salesforceMigrationToolInstallationPath);
            // Machine-level variables are stored for the whole system and do not change this
            // process's own environment, so CheckAntInstalled in this process does not see the new
            // value through this call.
            Environment.SetEnvironmentVariable(AntHomeEnvironmentVariable, _salesforceMigrationToolInstallationPath, EnvironmentVariableTarget.Machine);
            var path = Environment.GetEnvironmentVariable(PathEnvironmentVariable, EnvironmentVariableTarget.Machine);
            // A trailing semicolon is dropped so the append below does not create an empty entry.
            if (path.EndsWith(delimiter.ToString()))
            {
                path = path.Remove(path.Length - 1);
            }
            var locations = path.Split(delimiter);

            // Exact, case-sensitive match: e.g. PATH C:\A;C:\B; becomes C:\A;C:\B;D:\App\Ant\bin,
            // while an entry differing only in case or a trailing backslash is not recognised and
            // the folder is added again.
            if (locations.Contains(antLocation) == false)
            {
                var pathToConfigure = string.Format("{0};{1}", path, antLocation);
                Environment.SetEnvironmentVariable(PathEnvironmentVariable, pathToConfigure, EnvironmentVariableTarget.Machine);
            }            
        }

        /// <summary>
        /// Depth-first copy that creates missing folders and overwrites existing files; files
        /// present only in the target are kept.
        /// </summary>
        private static void CopyFilesRecursively(DirectoryInfo sourceDir, DirectoryInfo targetDir)
        {
            Directory.CreateDirectory(targetDir.FullName);
            foreach (FileInfo fi in sourceDir.GetFiles())
            {
                fi.CopyTo(Path.Combine(targetDir.FullName, fi.Name), true);
            }
            foreach (var diSourceSubDir in sourceDir.GetDirectories())
            {
                var nextTargetSubDir = targetDir.CreateSubdirectory(diSourceSubDir.Name);
                CopyFilesRecursively(diSourceSubDir, nextTargetSubDir);
            }
        }

        /// <summary>
        /// Runs the update package quietly with its log in the package's folder. A missing file
        /// throws FileNotFoundException; exit codes other than success and success-with-reboot
        /// throw Kb3107629InstallationException, and a reboot result does not set RebootRequired.
        /// </summary>
        public void InstallKb3107629(string kb3107629FilePath)
        {
            if (!File.Exists(kb3107629FilePath))
            {
                throw new FileNotFoundException("", kb3107629FilePath);
            }

            var psi = new ProcessStartInfo(kb3107629FilePath)
            {
                RedirectStandardOutput = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                UseShellExecute = false,
                Arguments = Kb3107629FileParameters,
                WorkingDirectory = Path.GetDirectoryName(kb3107629FilePath),
                CreateNoWindow = true
            };

            Logger.LogInfoFormat("Installing Kb3107629");
            var returnCode = _processService.RunProcess(psi);

            Logger.LogInfoFormat("Kb3107629 is installed. Exit Code :" + returnCode);
            switch (returnCode)
            {
                case (int)ExitCodes.ERROR_SUCCESS:                
                case (int)ExitCodes.ERROR_SUCCESS_REBOOT_REQUIRED:
                    break;
                default:
                    throw new Kb3107629InstallationException("", returnCode);
            }

        }

        public string GetRegKb3107629InstalledKey()
        {

            // Same bitness rule as GetBootstrapperRegKeyPath: Wow6432Node\ only in a 64-bit
            // process, reaching the 32-bit uninstall entries either way.
            return string.Format(RegKb3107629InstalledKeyTemplate, (Is64BitProcess()) ? @"Wow6432Node\" : "");



        }

        /// <summary>
        /// Counts the update as installed when its uninstall key has an Installed value above 0, or
        /// else an UninstallString naming an existing file. A missing key gives false, and any
        /// exception, such as an Installed value that is not a DWORD failing the int cast, is
        /// logged and gives false.
        /// </summary>
        private bool IsKb3107629Installed()
        {
            try
            {
                
                using (var regKey = Registry.LocalMachine.OpenSubKey(GetRegKb3107629InstalledKey()))
                {
                    if (regKey == null)
                    {
                        return false;
                    }

                    var installed = regKey.GetValue(RegKb3107629InstalledValue);
                    if (installed != null)
                    {
                        if ((int)installed > 0)
                        {
                            return true;
                        }
                    }

                    var uninstallString = regKey.GetValue(RegUninstallPathValue);
                    if (uninstallString != null)
                    {
                        var uninstallFilePath = uninstallString.ToString();

                        if (File.Exists(Path.Combine(Path.GetDirectoryName(uninstallFilePath),Path.GetFileName(uninstallFilePath))))
                        {
                            return true;
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Is Kb3107629 installed : {0}", ex.Message);
                return false;
            }

            return false;
        }


        /// <summary>
        /// Stores the description and overall action for ProgressChanged, downloads url to
        /// filepath, overwriting it, and wraps any failure in DownloadFileException named after the
        /// local file, the name that InstallWorker and DownloadMsi show.
        /// </summary>
        private async Task DownloadFile(string url, string filepath, string downloadDescription)
        {
            try
            {
                _downloadDescription = downloadDescription;
                _overallAction = "Downloading prerequisites";
                using (var client = new WebClient())
                {
                    // A new WebClient per download, so the handler is attached once and released
                    // with the client.
                    client.DownloadProgressChanged += ProgressChanged;
                    await client.DownloadFileTaskAsync(new Uri(url), filepath);
                }
            }
            catch(Exception ex)
            {
                throw new DownloadFileException(Path.GetFileName(filepath), ex);
            }
        }


        /// <summary>
        /// Raised by WebClient during a download; the overall progress stays at
        /// progressPercentageShift and only the component percentage, 0 to 100, moves.
        /// </summary>
        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Model.Status = new ProcessStatus
            {
                OverallAction = _overallAction,
                OverallProgress = progressPercentageShift,
                ComponentAction = string.Format("Downloading {0}", _downloadDescription),
                ComponentProgress = e.ProgressPercentage,
                IsComponentIndeterminate = false
            };
        }

        private bool CheckAntInstalled()
        {
            // Reads ANT_HOME from this process's environment block only.
            return !String.IsNullOrEmpty(Environment.GetEnvironmentVariable(AntHomeEnvironmentVariable));
        }

        /// <summary>
        /// Overall progress value of the current step, reused by download status updates; the MSI
        /// calls zero it.
        /// </summary>
        private int progressPercentageShift;
        /// <summary>
        /// Set once Cancel has been returned to Windows Installer, so the handler does not answer
        /// Cancel again in the same call.
        /// </summary>
        private bool cancelRequested;
        /// <summary>
        /// Ticks added per ActionData message, as announced by the last ActionType record; 0 turns
        /// that increment off.
        /// </summary>
        private int ticksPerData;
        /// <summary>
        /// True only during the execution phase of the installer script, the only phase whose ticks
        /// become a percentage.
        /// </summary>
        private bool executingScript;
        /// <summary>
        /// Current tick position: starts at 0 and rises for forward progress, or starts at
        /// progrTotal and falls when progrSign is -1.
        /// </summary>
        private int progrPos;
        private int progrSign;
        private int progrTotal;
        /// <summary>
        /// Last Error or OutOfDiskSpace text captured by the handler; InstallProduct throws it in
        /// place of a generic InstallerException.
        /// </summary>
        private InstallationException _installationException;
        /// <summary>
        /// Pause gate: signaled while running, unsignaled by Pause; every cancellation check waits
        /// on it.
        /// </summary>
        private ManualResetEvent _stopper;
        /// <summary>
        /// Written by Cancel and read by the worker, both under _cancelLock; it is never reset, so
        /// one Cancel holds for the rest of this instance.
        /// </summary>
        private bool _cancelled;
        private object _cancelLock;
        private string _overallAction;
        private string _downloadDescription;
        /// <summary>
        /// Target folder of the migration tool, InstallationPath\Ant; also the ANT_HOME value and
        /// the folder checked by IsSalesforceMigrationToolInstalled.
        /// </summary>
        private string _salesforceMigrationToolInstallationPath;
    }
}

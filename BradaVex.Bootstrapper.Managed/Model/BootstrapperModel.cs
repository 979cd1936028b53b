/*
 * Holds the installer UI's state and drives the install through an InstallManager, which it builds
 * with itself as the model plus an MD5 checker and a process service. The constructor captures the
 * constructing thread's dispatcher. StatusChanged, IsCancelDisabledChanged and
 * InstallationCompletedEvent are always raised through it, so handlers run on that thread
 * whichever thread sets the properties. Callers ask GetCurrentFlow which path to take, then call
 * ExecuteInstaller or the download, cancel and self-deletion helpers. Failures become ExitCode and
 * ErrorMessage rather than exceptions.
 */
using Microsoft.Deployment.WindowsInstaller;
using BradaVex.Bootstrapper.Managed.Data;
using BradaVex.Bootstrapper.Managed.Properties;
using BradaVex.Bootstrapper.Managed.Services;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;


namespace BradaVex.Bootstrapper.Managed.Model
{
    internal class BootstrapperModel : IBootstrapperModel
    {
        private const string InstallationPathFormat = "{0}\\The BradaVex\\The BradaVex";
        
        private ProcessStatus status;
        
        private Dispatcher UIThreadDispatcher;

        private bool isCancelDisabled;

        private bool installationCompleted;

        private InstallManager installManager;

        public BootstrapperModel()
        {
            this.InstallationSucceeded = false;
            this.IsRetryAllowed = false;
            this.IsRebootRequired = false;

            // On a 64-bit process the root is the ProgramFiles(x86) variable, for example
            // C:\Program Files (x86). The format then appends the two nested folders to it.
            this.InstallationPath = string.Format(BootstrapperModel.InstallationPathFormat, this.ProgramFilesx86());

            this.UIThreadDispatcher = Dispatcher.CurrentDispatcher;

            this.installManager = new InstallManager(this, new Md5Checker(), new ProcessService());

            CreateDesktopShortcut = true;

            InstallSalesforceMigrationTool = !IsSalesforceMigrationToolInstalled;

            // Initialization failures are recorded instead of rethrown, so construction completes.
            // An InstallationException keeps its own code and message, while anything else maps to
            // ERROR_GEN_FAILURE with the general failure text. GetCurrentFlow later checks
            // IsInitialized.
            try
            {
                installManager.Initialize();
            }
            catch (InstallationException ie)
            {
                ExitCode = ie.ErrorCode;
                ErrorMessage = ie.Message;
            }
            catch(Exception)
            {
                ExitCode = (int)ExitCodes.ERROR_GEN_FAILURE;
                ErrorMessage = BradaVex.Bootstrapper.Managed.Properties.Settings.Default.ErrMsgGeneralFailure;
            }
           
        }

        public event EventHandler StatusChanged = delegate {}; 

        public event EventHandler IsCancelDisabledChanged = delegate {};

        public event EventHandler InstallationCompletedEvent = delegate {};

        public string InstallationPath { get; set; }

        [DefaultValue(0)]
        public int ExitCode { get; set; }

        public bool IsPathValid
        {
            get
            {
                bool result = false;

                // A local drive path becomes a file URI with no host, which Uri reports as
                // loopback, so it passes. A UNC path such as \\server\share has a host and fails.
                // A relative path fails TryCreate with UriKind.Absolute.
                if (!string.IsNullOrWhiteSpace(this.InstallationPath))
                {
                    Uri computerPath;

                    var isValid = Uri.TryCreate(this.InstallationPath, UriKind.Absolute, out computerPath);

                    result = isValid && computerPath != null && computerPath.IsLoopback;
                }

                return result;
            }
        }

        public bool IsUninstallActionValid { get { return this.UninstallAction != UninstallActionEnum.None; } }

        public bool IsRestartActionValid { get { return this.RestartAction != RestartActionEnum.None; } }

        public bool CanFinish
        {
            get
            {
                // Finishing is blocked while a retry is offered, or when a reboot is required but
                // no restart action is chosen. For example, IsRebootRequired true with
                // RestartAction None gives false, and choosing any other restart action gives
                // true.
                return !(this.IsRetryAllowed || (this.IsRebootRequired && !this.IsRestartActionValid));
            }
        }

        public async Task<bool> DownloadMsi()
        {
            return await this.installManager.DownloadMsi();
        }

        public FlowEnum GetFlowFromCmdLine()
        {
            // "/r" is checked first, so if both switches are present the installation continues
            // rather than entering uninstall/repair.
            if (App.Arguments.Any(arg => arg == "/r"))
            {
                return FlowEnum.ContinueInstallation;
            }
            else if (App.Arguments.Any(arg => arg == "/u"))
            {
                return FlowEnum.UninstallRepair;
            }

            return FlowEnum.NoAction;
        }

        public FlowEnum GetCurrentFlow()
        {
            // Clears retry and success so that CanFinish is not held back by a retry offer, and
            // the constructor's recorded error stands.
            if (!this.installManager.IsInitialized)
            {

                IsRetryAllowed = false;

                InstallationSucceeded = false;

                return FlowEnum.NoAction;
            }

            var flow = this.GetFlowFromCmdLine();

            if (flow != FlowEnum.NoAction)
            {
                return flow;
            }

            if (installManager.IsInstalled)
            {
                // A matching package code means this exact package is installed, so
                // uninstall/repair is offered. Any other code stops the flow with a message about
                // the other version.
                if (installManager.InstalledPackageCode == installManager.MsiPackageCode)
                {
                    this.ErrorMessage = string.Format(Resources.AlreadyInstalledMessage, this.installManager.ProductName);
                    
                    return FlowEnum.UninstallRepair;
                }
                else
                {
                    this.IsRetryAllowed = false;

                    this.InstallationSucceeded = false;

                    this.ErrorMessage = string.Format(Resources.OtherVersionAlreadyInstalledMessage, this.installManager.ProductName);
                    
                    return FlowEnum.NoAction;
                }
            }

            return FlowEnum.StartInstallation;
        } 
        
        public void ExecuteInstaller()
        {
            this.Status = new ProcessStatus
            {
                OverallAction = "Initializing",
                ComponentAction = "Initializing",
                ComponentProgress = 0M,
                IsComponentIndeterminate =true,
                OverallProgress = 5M
            };

            // Clearing the flag first makes the later assignment of true a change, so
            // InstallationCompletedEvent fires even on a repeated run.
            this.InstallationCompleted = false;

            this.IsCancelDisabled = true;

            try
            {
                // A NotSupportedException keeps its own message, and any other exception gets the
                // general failure text. Both set ERROR_GEN_FAILURE, disallow retry and mark the
                // run completed. A normal return sets no completion here.
                this.installManager.RunInstallation();
            }
            catch (NotSupportedException ne)
            {
                this.InstallationSucceeded = false;
                this.ExitCode = (int)ExitCodes.ERROR_GEN_FAILURE;
                this.ErrorMessage = ne.Message;
                this.IsRetryAllowed = false;
                this.InstallationCompleted = true;
                return;
            }
            catch
            {
                this.InstallationSucceeded = false;
                this.ExitCode = (int)ExitCodes.ERROR_GEN_FAILURE;
                this.ErrorMessage = BradaVex.Bootstrapper.Managed.Properties.Settings.Default.ErrMsgGeneralFailure;
                this.IsRetryAllowed = false;
                this.InstallationCompleted = true;
                return;
            }
        }

        public void Cancel()
        {
            this.installManager.Cancel();
        }

        [DefaultValue(true)]
        public bool IsCancelDisabled
        {
            get
            {
                return this.isCancelDisabled;
            }
            set
            {
                // Raises only on an actual change. Invoke blocks the setter until the UI thread
                // has run the handlers.
                if (this.isCancelDisabled != value)
                {
                    this.isCancelDisabled = value;

                    this.UIThreadDispatcher.Invoke(() => this.IsCancelDisabledChanged(null, EventArgs.Empty));
                }
            }
        }

        public UninstallActionEnum UninstallAction { get; set; }

        public RestartActionEnum RestartAction { get; set; }

        public bool ShouldRemoveUserSettings { get; set; }

        public bool CreateDesktopShortcut { get; set; }

        [DefaultValue(false)]
        public bool InstallKDiff { get; set; }

        public bool InstallSalesforceMigrationTool { get; set; }

        public bool InstallSfdx { get; set; }

        public bool RequireToScheduleSelfDeleting => this.installManager.RequireToScheduleSelfDeleting;

        public bool IsRetryAllowed { get; set; }

        public ProcessStatus Status
        {
            get
            {
                return this.status;
            }

            set
            {
                // Unlike the other notifying setters, this one raises StatusChanged on every
                // assignment, even of the same instance.
                this.status = value;

                this.UIThreadDispatcher.Invoke(() => this.StatusChanged(null, EventArgs.Empty));
            }
        }

        [DefaultValue(false)]
        public bool InstallationCompleted
        {
            get
            {
                return this.installationCompleted;
            }

            set
            {
                if (this.installationCompleted != value)
                {
                    this.installationCompleted = value;

                    // Only the change to true raises InstallationCompletedEvent; returning to
                    // false is silent.
                    if (this.installationCompleted)
                        this.UIThreadDispatcher.Invoke(() => this.InstallationCompletedEvent(null, EventArgs.Empty));
                }
            }
        }

        public bool IsKDiffInstalled => this.installManager.IsKDiffInstalled;
        public bool IsSalesforceMigrationToolInstalled => this.installManager.IsSalesforceMigrationToolInstalled;
        public bool IsAntInstalled => this.installManager.IsAntInstalled;
        public bool IsSfdxCliInstalled => this.installManager.IsSfdxCliInstalled;

        public bool InstallationSucceeded { get; set; }
        public bool IsRebootRequired { get; set; }
        public bool RestartAfterReboot { get; set; }
        public string ErrorMessage { get; set; }

        public void ScheduleSelfDeletion()
        {
            installManager.ScheduleDeleteItselfFromCache();
        }

        private string ProgramFilesx86()
        {
            // An IntPtr.Size of 8 means a 64-bit process, and PROCESSOR_ARCHITEW6432 is set for a
            // 32-bit process on 64-bit Windows. Either way, the 32-bit Program Files folder is
            // ProgramFiles(x86); on 32-bit Windows it is ProgramFiles.
            if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }
    }
}

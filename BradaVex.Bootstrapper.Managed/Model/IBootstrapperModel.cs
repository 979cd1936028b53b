/*
 * Declares the bootstrapper's shared model: choosing the flow from the command line or from the
 * current state, downloading the MSI asynchronously with a success result, and settable properties
 * for options, progress, outcome and exit code.
 */
using BradaVex.Bootstrapper.Managed.Data;
using System.Threading.Tasks;

namespace BradaVex.Bootstrapper.Managed.Model {
    interface IBootstrapperModel {
        FlowEnum GetFlowFromCmdLine();
        FlowEnum GetCurrentFlow();
        Task<bool> DownloadMsi();

        string InstallationPath { get; set; }
        UninstallActionEnum UninstallAction { get; set; }
        RestartActionEnum RestartAction { get; set; }
        bool ShouldRemoveUserSettings { get; set; }
        ProcessStatus Status { get; set; }
        bool InstallationCompleted { get; set; }
        bool InstallationSucceeded { get; set; }
        bool IsRebootRequired { get; set; }
        bool RestartAfterReboot { get; set; }
        string ErrorMessage { get; set; }
        bool IsCancelDisabled { get; set; }
        bool IsRetryAllowed { get; set; }
        int ExitCode { get; set; }

        /// <summary>
        /// Flags for optional extras: a desktop shortcut and additional tools installed with the
        /// product.
        /// </summary>
        bool CreateDesktopShortcut { get; set; }
        bool InstallKDiff { get; set; }
        bool InstallSalesforceMigrationTool { get; set; }
        bool InstallSfdx { get; set; }
    }
}

/*
 * Enumerations for the bootstrapper: which installation flow to run, restart and uninstall
 * choices, and process exit codes.
 */
namespace BradaVex.Bootstrapper.Managed.Data {
    enum FlowEnum {
        StartInstallation,
        ContinueInstallation,
        UninstallRepair,
        NoAction
    }

    enum RestartActionEnum { None, Restart, DoNotRestart }
    public enum UninstallActionEnum { None, Uninstall, Repair }

    /// <summary>
    /// Names and values mirror standard Win32 and Windows Installer codes, for example 3010 means
    /// success with a reboot still required.
    /// </summary>
    enum ExitCodes {
        ERROR_SUCCESS = 0,
        ERROR_FILE_NOT_FOUND = 2,
        ERROR_GEN_FAILURE = 31,
        ERROR_INSTALL_USEREXIT = 1602,
        ERROR_INSTALL_FAILURE = 1603,
        ERROR_INSTALL_SUSPEND = 1604,
        ERROR_INSTALL_ALREADY_RUNNING = 1618,
        ERROR_SUCCESS_REBOOT_INITIATED = 1641,
        ERROR_SUCCESS_REBOOT_REQUIRED = 3010,
        ERROR_FAIL_REBOOT_REQUIRED = 3017,
        ERROR_FAIL_REBOOT_INITIATED = 3018,
        AUTO_RESTART_AFTER_REBOOT = 1431633920,
    }
}

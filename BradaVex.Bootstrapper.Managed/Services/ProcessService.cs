using System;
using System.Diagnostics;

namespace BradaVex.Bootstrapper.Managed.Services
{
    /// <summary>
    ///     This is a wrapper around Process class
    /// </summary>
    public sealed class ProcessService
    {
        /// <summary>
        ///     Int32 for Error Bad Command, it is the code that is returned by Start Process when it's not able to start the process.
        /// </summary>
        private const int ErrorBadCommandExitCode = 22;

        /// <summary>
        ///     Runs the process for the give file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        ///     Exit Code of the process.
        /// </returns>
        public int RunProcess(string fileName)
        {
            // Shell execute lets fileName be anything the shell can open, not only an executable.
            // With no working directory given, it resolves against the current directory.
            var processStartInfo = new ProcessStartInfo
            {
                FileName = fileName,
                Arguments = string.Empty,
                UseShellExecute = true,
                CreateNoWindow = true,
                WorkingDirectory = string.Empty,
                ErrorDialog = false
            };

            return RunProcess(processStartInfo);
        }

        /// <summary>
        ///     Executes the Process for the given ProcessStartInfo.
        /// </summary>
        /// <param name="processStartInfo">The process start information.</param>
        /// <returns>
        ///     Exit Code of the
        ///     <see cref="Process" />.
        /// </returns>
        public int RunProcess(ProcessStartInfo processStartInfo)
        {
            try
            {
                using (var process = new Process
                {
                    StartInfo = processStartInfo
                })
                {
                    process.Start();
                    // This blocks the calling thread until the process ends. ExitCode can only be read
                    // after exit.
                    process.WaitForExit();

                    return process.ExitCode;
                }
            }
            catch (Exception exception)
            {
                Logger.LogErrorFormat(exception.ToString());
                // Any failure to start or wait is logged and reported as 22, including a missing
                // file. Callers cannot tell it apart from a process that itself exits with 22.
                return ErrorBadCommandExitCode;
            }
        }
    }
}

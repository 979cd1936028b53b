/*
 * Internal exception carrying a message and an integer error code; only the constructor sets the
 * code.
 */
using System;

namespace BradaVex.Bootstrapper.Managed
{
    internal class ISOShellInstallationException : Exception
    {
        public ISOShellInstallationException(string message, int errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}

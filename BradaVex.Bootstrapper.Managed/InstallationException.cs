/*
 * Pairs a message with an integer error code that outside code can read but not change, since the
 * setter is private.
 */
using System;

namespace BradaVex.Bootstrapper.Managed
{
    internal class InstallationException : Exception
    {
        public InstallationException(string message, int errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}

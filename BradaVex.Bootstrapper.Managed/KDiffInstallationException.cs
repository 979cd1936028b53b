/*
 * Internal exception pairing a message with an integer error code, which only this class can set.
 */
using System;

namespace BradaVex.Bootstrapper.Managed
{
    internal class KDiffInstallationException : Exception
    {
        public KDiffInstallationException(string message, int errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}

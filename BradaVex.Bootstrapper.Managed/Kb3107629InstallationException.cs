/*
 * Holds a message and an integer error code; the private setter lets callers read the code but not
 * change it.
 */
using System;

namespace BradaVex.Bootstrapper.Managed
{
    internal class Kb3107629InstallationException : Exception
    {
        public Kb3107629InstallationException(string message, int errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}

/*
 * Exception type whose only constructor takes both a message and an inner exception.
 */
using System;

namespace BradaVex.Bootstrapper.Managed
{
    public class BradaVexWebsiteException : Exception
    {
        public BradaVexWebsiteException(string message, Exception innerException) : base(message, innerException) { }
    }
}

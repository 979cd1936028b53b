/*
 * Parameterless exception type with no message or extra data, so code that catches it recognizes
 * it only by its type.
 */
using System;

namespace BradaVex.Bootstrapper.Managed
{
    internal class CancelledException : Exception
    {
        public CancelledException() : base()
        {
        }
    }
}

/*
 * Exception storing only a file name; it keeps the base class's default message and has no inner
 * exception.
 */
using System;

namespace BradaVex.Bootstrapper.Managed
{
    internal class InvalidMd5FileException : Exception
    {
        public string Filename { get; set; }

        public InvalidMd5FileException(string filename)
        {
            Filename = filename;
        }
    }
}

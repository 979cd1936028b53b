/*
 * Exception that records a file name and wraps the underlying exception, passing an empty message
 * to the base class.
 */
using System;

namespace BradaVex.Bootstrapper.Managed
{
    public class DownloadFileException : Exception
    {
        public string Filename { get; set; }

        public DownloadFileException(string filename, Exception innerException) : base("", innerException)
        {
            Filename = filename;
        }
    }
}

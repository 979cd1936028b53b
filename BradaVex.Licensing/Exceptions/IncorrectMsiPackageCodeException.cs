namespace BradaVex.Licensing.Exceptions
{
    using System;

    /// <summary>
    /// The exception that is thrown when the MSI package code is not valid.
    /// </summary>
    public sealed class IncorrectMsiPackageCodeException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IncorrectMsiPackageCodeException" /> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The inner exception.</param>
        public IncorrectMsiPackageCodeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

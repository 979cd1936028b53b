namespace BradaVex.Licensing.Exceptions
{
    using System;

    /// <summary>
    /// The exception that is thrown when the license can not be found.
    /// </summary>
    public sealed class LicenseNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseNotFoundException" /> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The inner exception.</param>
        public LicenseNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

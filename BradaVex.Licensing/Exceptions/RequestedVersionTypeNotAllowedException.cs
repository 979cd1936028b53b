namespace BradaVex.Licensing.Exceptions
{
    using System;

    /// <summary>
    /// The exception that is thrown when the version type is not allowed.
    /// </summary>
    public sealed class RequestedVersionTypeNotAllowedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestedVersionTypeNotAllowedException" /> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The inner exception.</param>
        public RequestedVersionTypeNotAllowedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

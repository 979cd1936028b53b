namespace BradaVex.Licensing.Exceptions
{
    using System;

    /// <summary>
    /// The exception that is thrown when a connection to the license server can not be established.
    /// </summary>
    public sealed class ConnectionException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionException" /> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The inner exception.</param>
        public ConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

namespace BradaVex.Licensing.Exceptions
{
    using System;

    /// <summary>
    /// The exception that is thrown when the credentials are not valid.
    /// </summary>
    public sealed class IncorrectCredentialsException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IncorrectCredentialsException" /> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The inner exception.</param>
        public IncorrectCredentialsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

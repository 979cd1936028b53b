namespace BradaVex.Licensing.Exceptions
{
    using System;

    /// <summary>
    /// The exception that is thrown when the operation system is not valid.
    /// </summary>
    public sealed class IncorrectOperationSystemNameException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IncorrectOperationSystemNameException" /> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The inner exception.</param>
        public IncorrectOperationSystemNameException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

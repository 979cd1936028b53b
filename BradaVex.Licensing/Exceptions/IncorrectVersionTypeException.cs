namespace BradaVex.Licensing.Exceptions
{
    using System;

    /// <summary>
    /// The exception that is thrown when the version type is not valid.
    /// </summary>
    public sealed class IncorrectVersionTypeException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IncorrectVersionTypeException" /> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The inner exception.</param>
        public IncorrectVersionTypeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

namespace BradaVex.Licensing.Exceptions
{
    using System;

    /// <summary>
    /// The exception that is thrown when the update can not be found.
    /// </summary>
    public sealed class UpdateNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateNotFoundException" /> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The inner exception.</param>
        public UpdateNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

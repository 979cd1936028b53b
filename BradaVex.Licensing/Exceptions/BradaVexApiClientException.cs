/*
 * API client error that carries an HTTP status code alongside the message.
 */
using System;
using System.Net;

namespace BradaVex.Licensing.Exceptions
{
  public class BradaVexApiClientException : Exception
  {
    public HttpStatusCode Code { get; private set; }

    public BradaVexApiClientException() { }

    /// <summary>
    /// The code defaults to 0, which no named HttpStatusCode member has; the parameterless
    /// constructor also leaves it at 0.
    /// </summary>
    public BradaVexApiClientException(string message, HttpStatusCode code = 0)
          : base(message)
    {
      Code = code;
    }

    public BradaVexApiClientException(string message, HttpStatusCode code, Exception inner)
        : base(message, inner)
    {
      Code = code;
    }
  }
}

/*
 * XML-serializable login result. It holds the authorization token, the user's name and id, and a
 * re-login timeout whose count is in minutes.
 */
using System;
using System.Xml.Serialization;

namespace BradaVex.Licensing.Data
{
  [Serializable]
  public class LoginInfoResponse
  {
    /// <summary>
    /// The element name is spelled "AutorizationToken", unlike the property, and payloads must use
    /// that spelling to fill this value.
    /// </summary>
    [XmlElement(ElementName = "AutorizationToken")]
    public Guid AuthorizationToken { get; set; }

    [XmlElement(ElementName = "FirstName")]
    public string FirstName { get; set; }

    [XmlElement(ElementName = "LastName")]
    public string LastName { get; set; }

    /// <summary>
    /// User Id.
    /// </summary>
    [XmlElement(ElementName = "Id")]
    public long Id { get; set; }

    [XmlElement(ElementName = "ReLoginTimeOutMinutes")]
    public int ReLoginTimeOutMinutes { get; set; }
  }
}

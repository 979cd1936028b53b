/*
 * Groups the login, license and user responses into one XML-serializable record. Each part is
 * written as an element with the name given, and any part may be null.
 */
using System;
using System.Xml.Serialization;

namespace BradaVex.Licensing.Data
{
  [Serializable]
  public sealed class UserLicenseData
  {
    [XmlElement(ElementName = "LoginInfoResponse")]
    public LoginInfoResponse LoginInfoResponse { get; set; }

    [XmlElement(ElementName = "LicenseInfoResponse")]
    public LicenseInfoResponse LicenseInfoResponse { get; set; }

    [XmlElement(ElementName = "UserInfoResponse")]
    public UserInfoResponse UserInfoResponse { get; set; }
  }
}

/*
 * XML-serializable user info; only the Email element is mapped.
 */
using System;
using System.Xml.Serialization;

namespace BradaVex.Licensing.Data
{
  [Serializable]
  public class UserInfoResponse
  {
    [XmlElement(ElementName = "Email")]
    public string Email { get; set; }
  }
}

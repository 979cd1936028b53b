/*
 * XML-serializable license status whose element names are fixed by the attributes. DaysLeft is
 * stored as received, not derived from ExpirationDate. A missing NextPaymentDate element
 * deserializes to null.
 */
using System;
using System.Xml.Serialization;

namespace BradaVex.Licensing.Data
{
  [Serializable]
  public sealed class LicenseInfoResponse
  {
    [XmlElement(ElementName = "LicenseType")]
    public LicenseType Type { get; set; }

    [XmlElement(ElementName = "ExpirationDate")]
    public DateTime ExpirationDate { get; set; }

    [XmlElement(ElementName = "NextPaymentDate")]
    public DateTime? NextPaymentDate { get; set; }

    [XmlElement(ElementName = "IsActive")]
    public bool IsActive { get; set; }

    [XmlElement(ElementName = "DaysLeft")]
    public int DaysLeft { get; set; }  
  }
}

using System;
using System.Xml.Serialization;

namespace BradaVex.Licensing.Data
{
  /// <summary>
  /// Uses the same element names as UpdateInfoResponse for the change log and release note links.
  /// </summary>
  [Serializable]
  public sealed class UpdateData
  {
    /// <summary>
    /// Link to change log file location;
    /// </summary>
    [XmlElement(ElementName = "ChangeLogLink")]
    public string ChangeLogLink { get; set; }

    /// <summary>
    /// Link to release note file location;
    /// </summary>
    [XmlElement(ElementName = "ReleaseNoteLink")]
    public string ReleaseNoteLink { get; set; }
  }
}

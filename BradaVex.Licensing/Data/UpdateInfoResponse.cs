/*
 * XML-serializable description of an available update: where to fetch it, its expected MD5 text
 * and size, its severity, its version and its notes.
 */
using System;
using System.Xml.Serialization;

namespace BradaVex.Licensing.Data
{
  [Serializable]
  public class UpdateInfoResponse
  {
    [XmlElement(ElementName = "ChangeLogLink")]
    public string ChangeLogLink { get; set; }

    [XmlElement(ElementName = "MsiPackageCode")]
    public string MsiPackageCode { get; set; }

    /// <summary>
    /// XmlSerializer writes enums by member name, so this element's text must read like "Release"
    /// or "RC", not a number.
    /// </summary>
    [XmlElement(ElementName = "ProductVersionType")]
    public ProductVersionType ProductVersionType { get; set; }

    [XmlElement(ElementName = "ReleaseNoteLink")]
    public string ReleaseNoteLink { get; set; }

    [XmlElement(ElementName = "UpdateFileLink")]
    public string UpdateFileLink { get; set; }

    /// <summary>
    /// Held as received text; nothing in this class compares it with a downloaded file.
    /// </summary>
    [XmlElement(ElementName = "UpdateFileMd5")]
    public string UpdateFileMd5 { get; set; }

    /// <summary>
    /// Declared long, so sizes past 2 GB fit.
    /// </summary>
    [XmlElement(ElementName = "UpdateFileSize")]
    public long UpdateFileSize { get; set; }

    [XmlElement(ElementName = "UpdateSeverity")]
    public UpdateSeverity UpdateSeverity { get; set; }

    [XmlElement(ElementName = "VersionNumber")]
    public string VersionNumber { get; set; }
  }
}

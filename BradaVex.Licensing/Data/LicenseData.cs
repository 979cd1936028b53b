/*
 * Describes a license by type, expiry date and named feature values. Equality and hashing look
 * only at Type, so two licenses of one type count as equal whatever their dates or features.
 */
using System;
using System.Collections.Generic;

namespace BradaVex.Licensing.Data
{
  [Serializable]
  public class LicenseData : IEquatable<LicenseData>
  {
    public string Type { get; set; }

    public DateTime ExpiredDate { get; set; }

    /// <summary>
    /// Key: FetureName
    /// Value: FetureValue
    /// </summary>
    public Dictionary<string, object> Features { get; set; }

    public bool Equals(LicenseData other)
    {
      if (other == null)
        return false;
      // Compares with ordinal, case-sensitive rules, so "Pro" and "pro" differ. Two null Types
      // count as equal.
      return string.Equals(this.Type, other.Type, StringComparison.Ordinal);
    }

    /// <summary>
    /// Uses only Type, as Equals does, so equal objects hash alike. A null Type gives (0 * 397) ^ 0
    /// = 0.
    /// </summary>
    public override int GetHashCode()
    {
      bool isNotNull = null != Type;
      int hash = isNotNull ? Type.GetHashCode() : 0;
      hash = (hash * 397) ^ (isNotNull ? Type.Length : 0);
      return hash;
    }

    public override bool Equals(object obj)
    {
      var checkObj = obj as LicenseData;
      if (checkObj == null)
        return false;
      return Equals(checkObj);
    }
  }
}

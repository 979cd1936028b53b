/*
 * License tiers; the explicit values fix the numbers used when casting to int.
 */
namespace BradaVex.Licensing.Data
{
  public enum LicenseType
  {
    Trial = 0,

    Pro = 1,

    Enterprise = 2
  }
}

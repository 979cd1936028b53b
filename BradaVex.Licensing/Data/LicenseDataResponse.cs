/*
 * Pairs a success flag with the license data it carries.
 */
namespace BradaVex.Licensing.Data
{
  public class LicenseDataResponse
  {
    public bool IsSucceeded { get; set; }

    public LicenseData LicenseData { get; set; }
  }
}

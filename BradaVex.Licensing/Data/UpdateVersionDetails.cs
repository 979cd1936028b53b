/*
 * Mutable holder of update details; CurentVersionValue is typed object, so readers must cast it.
 */
namespace BradaVex.Licensing.Data
{
  public class UpdateVersionDetails
  {
    public bool CanUpdateVersion { get; set; }

    public object CurentVersionValue { get; set; }

    public string UninstalledPath { get; set; }

    public string PackageCode { get; set; }

    public string InstallDir { get; set; }
  }
}

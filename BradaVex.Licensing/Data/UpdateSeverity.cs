/*
 * Update urgency; Recommended is 0 and so the default.
 */
namespace BradaVex.Licensing.Data
{
  public enum UpdateSeverity
  {
    Recommended,
    Critical
  }
}

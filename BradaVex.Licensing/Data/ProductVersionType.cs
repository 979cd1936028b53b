 /*
  * Release channel of a version; Unknown = 0 is the default.
  */
 namespace BradaVex.Licensing.Data
{
  public enum ProductVersionType
  {
    Unknown = 0,
    Release = 1,
    RC = 2,
    Alpha = 3
  }
}

 /*
  * Operating system families; the implicit values are Mac = 0 and Windows = 1.
  */
 namespace BradaVex.Licensing.Data
{
  public enum OperationSystemName
  {
    Mac,
    Windows
  }
}

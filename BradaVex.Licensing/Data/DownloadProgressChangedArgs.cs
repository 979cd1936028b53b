/*
 * Carries one snapshot of a download's progress: the constructor copies the file name, percentage
 * and byte counts into properties that only this class or its subclasses can change.
 */
namespace BradaVex.Licensing.Data
{
  public class DownloadProgressChangedArgs
  {

    public string FileName { get; protected set; }

    public uint ProgressPercentage { get; protected set; }

    public long BytesRead { get; protected set; }

    public long BytesToRead { get; protected set; }

    public DownloadProgressChangedArgs(string filename, uint progressPercentage, long bytesRead, long bytesToRead)
    {
      this.FileName = filename;
      this.ProgressPercentage = progressPercentage;
      this.BytesRead = bytesRead;
      this.BytesToRead = bytesToRead;
    }
  }
}

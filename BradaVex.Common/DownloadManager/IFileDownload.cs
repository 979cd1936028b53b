using System;
using System.Threading;
using System.Threading.Tasks;

namespace BradaVex.Common.DownloadManager
{
    /// <summary>
    /// This interface was implemented in case of some benchmarks that require to use
    /// Net.TcpFileDownloadFile instead of using HttpFileDowload
    /// </summary>
    public interface IFileDownload : IDisposable
    {
        /// <summary>
        /// Gets the specified content from the host address given in the constructor by using the specified uri to append to the basic host address
        /// </summary>
        /// <param name="name">Name of the file</param>
        /// <param name="request">The file name uri</param>
        /// <param name="targetFileName">The local path to save the downloaded file into</param>
        /// <param name="hash">The hash of the file (taken from package.xml)</param>
        /// <param name="cancellationToken">To take it in case need to terminate the download process</param>
        /// <param name="progressAction">To send the information about the download progress</param>
        Task GetContent(string name, Uri request, string targetFileName, string hash, CancellationToken cancellationToken, 
            Action<object, Licensing.Data.DownloadProgressChangedArgs> progressAction);
    }
}

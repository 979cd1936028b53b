using System;
using System.Threading;
using System.Threading.Tasks;
using BradaVex.Licensing.Data;

namespace BradaVex.Common
{
    /// <summary>
    /// Interface for the CheckForUpdate implementing class
    /// </summary>
    public interface IUpdatesLoader
    {
        /// <summary>
        /// Loads updates information from the given updateInfoResponse object
        /// </summary>
        /// <param name="updateInfoResponse">Update information retreived from the license server</param>
        /// <param name="cancellationToken">Cancellation token to cancel any request or action</param>
        /// <param name="progressAction">Report the progress of the reqeust making</param>
        /// <returns>true if any and all the loading process goes well</returns>
        Task<bool> LoadUpdate(UpdateInfoResponse updateInfoResponse, CancellationToken cancellationToken,
            Action<object, DownloadProgressChangedArgs> progressAction);
    }
}

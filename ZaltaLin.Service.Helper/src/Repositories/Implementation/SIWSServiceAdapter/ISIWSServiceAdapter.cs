/*
 * Declares the async calls to the SI worker service: reading stories and favourites for a sync
 * date range, and uploading them, or a payload of a named data type, to a worker service base URL.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Repositories.Implementation.SIWSServiceAdapter
{
    /// <summary>
    /// Calls of the SI worker service.
    /// </summary>
    public interface ISIWSServiceAdapter
    {
        /// <summary>
        /// Both sequences come back together in one named tuple, stories first.
        /// </summary>
        Task<(IEnumerable<dynamic> stories, IEnumerable<dynamic> favourites)> GetStoriesAndFavouritesFromSIWorkerServices(string accessKey, string secretKey, string endpoint, string syncDateRange);
        Task UploadStoriesAndFavouritesToWS(string workerServiceBaseUrl, IEnumerable<dynamic> stories, IEnumerable<dynamic> favourites, string jwtToken);
        Task UploadToWS(string workerServiceBaseUrl, string dataType, string payLoad, bool lapTopMode, string primaryConfigServiceUrl);
    }
}

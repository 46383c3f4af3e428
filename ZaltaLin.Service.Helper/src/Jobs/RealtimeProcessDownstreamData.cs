using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.Service.Helper.Jobs
{
    /// <summary>
    /// Applies a change notified in real time: the row is read from
    /// Globals.DownstreamDBConnectionString and written to the main database.
    /// </summary>
    public class RealtimeProcessDownstreamData : BaseDataProcessor
    {
        public RealtimeProcessDownstreamData(SynchronisationRequestModel entity)
            : base(entity, null, null, CommonDataAccessHelper.DatabaseConnectionString)
        {
        }
    }
}

using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Repositories.Implementation.SIWorkerServiceDBAdapter
{
    /// <summary>
    /// Resync settings kept in the SI worker service database.
    /// </summary>
    public interface ISIWSDBAdapter
    {
        Task<string> GetResyncUpdateMethod();
        Task<string> GetResyncTableName(string dataType);
    }
}

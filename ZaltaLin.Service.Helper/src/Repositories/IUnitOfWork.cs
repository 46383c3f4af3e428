using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Repositories
{
    /// <summary>
    /// One transaction around the entity migration.
    /// </summary>
    public interface IUnitOfWork
    {
        Task BeginTransactionAsync();
        Task CommitAsync();
        Task RollBackAsync();
    }
}

/*
 * Job model for downstream sync that adds nothing to JobModelBase.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class DownstreamSyncModel : JobModelBase
    {
        public DownstreamSyncModel() : base()
        {
        }
    }
    
}

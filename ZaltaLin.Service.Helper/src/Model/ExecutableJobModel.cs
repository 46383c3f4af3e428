/*
 * Job model for the executable job that adds nothing to JobModelBase.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class ExecutableJobModel : JobModelBase
    {
        public ExecutableJobModel() : base()
        {
        }
    }
}

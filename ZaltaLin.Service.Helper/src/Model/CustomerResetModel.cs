/*
 * Job model for customer reset that adds nothing to JobModelBase.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class CustomerResetModel : JobModelBase
    {
        public CustomerResetModel() : base()
        {
        }
    }
    
}

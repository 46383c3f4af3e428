/*
 * Job model for the charge report that adds nothing to JobModelBase.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class ChargeReportModel : JobModelBase
    {
        public ChargeReportModel() : base()
        {
        }
    }
    
   
}

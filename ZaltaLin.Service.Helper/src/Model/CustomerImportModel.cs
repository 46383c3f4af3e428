/*
 * Job model for customer import that adds nothing to JobModelBase.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class CustomerImportModel : JobModelBase
    {
        public CustomerImportModel() : base()
        {
        }
    }
    
}

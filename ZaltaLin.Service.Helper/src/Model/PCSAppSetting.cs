/*
 * PCSAppSetting nests a ConnectionStrings object that holds one CoreDB connection string.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class PCSAppSetting
    {
        public ConnectionStrings ConnectionStrings { get; set; }
    }

    public  class ConnectionStrings
    {
        public string CoreDB { get; set; } 
    }
}

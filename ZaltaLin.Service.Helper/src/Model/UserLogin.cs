namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Login of a SIC account.
    /// </summary>
    public class UserLogin
    {
    }
}

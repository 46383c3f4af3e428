namespace ZaltaLin.Service.Helper.Infrastructure
{
    /// <summary>
    /// Returns template text for a relative name such as those in ZaltaLinDefaultDirectory.
    /// </summary>
    public interface IEmailTemplateProvider
    {
        string GetEmailTemplate(string fileName);
    }
}

namespace DorroLor.Service.Helper.Configuration
{
    /// <summary>
    /// Get Web.config Settings from AppSettings
    /// </summary>
    public interface IConfigurationSettings
    {
        /// <summary>
        /// Get setting value for the specified key in the AppSetting section of
        /// the configuration file or return a default value
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        string GetValue(string key, string defaultValue = "");
    }

}

using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;

namespace CalbeTec.Others
{
    /// <summary>
    /// Settings > SIC Connection: the SIC database that the import and reset helpers connect to,
    /// stored encrypted (JsonEncryption) under SiccSetting, which is how those helpers read it.
    /// </summary>
    public class SICConnection : DatabaseSettingsForm
    {
        public SICConnection()
        {
            Text = "SIC Connection";
        }

        protected override DataMigrationSettings ReadSettings()
        {
            string config = CommonDataAccessHelper.GetConfig(CustomConfigurationType.SiccSetting);
            return string.IsNullOrEmpty(config) ? null : JsonConvert.DeserializeObject<DataMigrationSettings>(JsonEncryption.Decrypt(config));
        }

        protected override int WriteSettings(DataMigrationSettings settings, bool exists)
        {
            var encrypted = JsonEncryption.Encrypt(JsonConvert.SerializeObject(settings));
            return exists
                ? CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.SiccSetting, encrypted)
                : CommonDataAccessHelper.AddConfig(CustomConfigurationType.SiccSetting, encrypted);
        }
    }
}

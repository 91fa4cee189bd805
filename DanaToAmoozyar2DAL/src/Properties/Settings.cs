using System.Configuration;

namespace DanaToAmoozyar2DAL.Properties
{
    /// <summary>
    /// The DAL's application settings: the two connection string templates, DES cipher text that
    /// GeneralDAL's static constructor decrypts with its key and the IV it names for each.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        [ApplicationScopedSetting]
        [DefaultSettingValue("AEBkVeCq1EreQokI/A+46DTto/v5A+gkritkABHQ5lv79p6QeGIOAv4+AkNtvC43kAEB8kkjBTeQJXAfMt+MhO4Zg90noDfADGIkHjqGAEffgPcVY5Rdiw==")]
        public string ConnectionSt
        {
            get { return (string)this["ConnectionSt"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("DRuwktVuXYL7SI0L5MSfI+vNT3GdifWDCTRrZ5akfT2qp/OI2PlH9+7nHgvBTspk8o61zoUrGojamn8pHsizNQ==")]
        public string MasterCn
        {
            get { return (string)this["MasterCn"]; }
        }
    }
}

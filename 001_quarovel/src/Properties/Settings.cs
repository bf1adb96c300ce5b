using System.Configuration;

namespace quarovel.Properties
{
    /// <summary>
    /// User-scoped settings, saved per user by Save().
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings DefaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return DefaultInstance; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string IndexList
        {
            get { return (string)this["IndexList"]; }
            set { this["IndexList"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Contractfiledir
        {
            get { return (string)this["Contractfiledir"]; }
            set { this["Contractfiledir"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("contract.txt")]
        public string Contractfilename
        {
            get { return (string)this["Contractfilename"]; }
            set { this["Contractfilename"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Bhavcopydir
        {
            get { return (string)this["Bhavcopydir"]; }
            set { this["Bhavcopydir"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("foBhavcopy.csv")]
        public string Bhavcopyfilename
        {
            get { return (string)this["Bhavcopyfilename"]; }
            set { this["Bhavcopyfilename"] = value; }
        }
    }
}

namespace WebLanguageUtils.Properties
{
    /// <summary>
    /// The library's settings. updateUrl is the page Utils.IsNewVersion reads the latest version
    /// from; the config file (or Settings.Default["updateUrl"]) points it elsewhere.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://languagetranslator.codeplex.com/")]
        public string updateUrl
        {
            get { return ((string)(this["updateUrl"])); }
        }
    }
}

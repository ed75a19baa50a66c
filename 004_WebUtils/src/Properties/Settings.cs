namespace WebLanguageUtils.Properties
{
    /// <summary>
    /// The library's settings: the service addresses it calls. updateUrl is the page
    /// Utils.IsNewVersion reads the latest version from, tokenUrl the translator's token service,
    /// detectUrl its language detection, serviceUrl its SOAP LanguageService. The program's config
    /// file (or Settings.Default[name]) points them elsewhere.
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

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://datamarket.accesscontrol.windows.net/v2/OAuth2-13")]
        public string tokenUrl
        {
            get { return ((string)(this["tokenUrl"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.microsofttranslator.com/v2/Http.svc/Detect")]
        public string detectUrl
        {
            get { return ((string)(this["detectUrl"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://api.microsofttranslator.com/V2/soap.svc")]
        public string serviceUrl
        {
            get { return ((string)(this["serviceUrl"])); }
        }
    }
}

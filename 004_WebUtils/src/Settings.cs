namespace WebLanguageUtils
{
    /// <summary>
    /// The subtitle client's settings. xmlRpcUrl is the subtitle server's XML-RPC address;
    /// prefMovieFormats the subtitle formats looked for beside a movie, in order; longmoviename
    /// the name of a movie's own folder ({0} the movie's file name, {1} the server's movie name).
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("OpenSubtitles")]
        public string wwwsearchicsourcetitle
        {
            get { return ((string)(this["wwwsearchicsourcetitle"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("srt,sub")]
        public string prefMovieFormats
        {
            get { return ((string)(this["prefMovieFormats"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("FreeLanguageTranslator")]
        public string _useragent
        {
            get { return ((string)(this["_useragent"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{0}")]
        public string longmoviename
        {
            get { return ((string)(this["longmoviename"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://api.opensubtitles.org/xml-rpc")]
        public string xmlRpcUrl
        {
            get { return ((string)(this["xmlRpcUrl"])); }
        }
    }
}

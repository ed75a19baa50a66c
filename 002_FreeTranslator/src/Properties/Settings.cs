/*
 * Each property reads and writes the ApplicationSettingsBase indexer under its own name and casts
 * the stored object back to the property's type. The DefaultSettingValue attribute supplies a
 * value until the user saves one. Setting a property only changes the value in memory; it reaches
 * the per-user file only when the inherited Save is called. All callers share the one instance
 * exposed by Default.
 */
namespace WebUtils.Properties
{
    /// <summary>
    /// The program's settings: the choices of the get-subtitles window, kept per user.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Created once by the static initializer. Synchronized wraps it so that threads reading
        /// and writing the same settings object are serialized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Exact
        {
            // The key string must match the property name, because the scope and default
            // attributes are found on the property of that name.
            get { return ((bool)(this["Exact"])); }
            set { this["Exact"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Selected
        {
            get { return ((bool)(this["Selected"])); }
            set { this["Selected"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Any
        {
            get { return ((bool)(this["Any"])); }
            set { this["Any"] = value; }
        }

        /// <summary>
        /// The default is an empty serialized StringCollection, so Languages starts as an empty
        /// collection rather than null.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public global::System.Collections.Specialized.StringCollection Languages
        {
            get { return ((global::System.Collections.Specialized.StringCollection)(this["Languages"])); }
            set { this["Languages"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CreateFolders
        {
            get { return ((bool)(this["CreateFolders"])); }
            set { this["CreateFolders"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SubFolders
        {
            get { return ((bool)(this["SubFolders"])); }
            set { this["SubFolders"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool NewFiles
        {
            get { return ((bool)(this["NewFiles"])); }
            set { this["NewFiles"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Rename
        {
            get { return ((bool)(this["Rename"])); }
            set { this["Rename"] = value; }
        }
    }
}

/*
 * Exports three string constants to MEF by contract name; both format strings take the from and to
 * values as {0} and {1} and a host, such as the WebSite constant, as {2}.
 */
namespace WebUtils
{
    using System.ComponentModel.Composition;

    public class MEFRepository
    {
        [Export("WebSite")]
        public const string _strWebSite = "LanguageTranslator.codeplex.com";
        [Export("SrtLogoFormat")]
        public const string _strSrtLogoFormat = "Translated from {0} to {1}  using FreeLanguageTranslator\r\nIt's available at http://{2}";
        [Export("SubLogoFormat")]
        public const string _strSubLogoFormat = "Translated from {0} to {1} using FreeLanguageTranslator | It's available at http://{2}";
    }
}

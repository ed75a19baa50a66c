namespace WebUtils
{
    public partial class BingTranslator
    {
        /// <summary>
        /// A provider for the given languages; making it also sets up the shared authentication.
        /// </summary>
        internal static BingTranslator Create(string from, string to)
        {
            return new BingTranslator { FromLang = from, ToLang = to };
        }
    }
}

using System.Reflection;
using System.Resources;

namespace WebUtils.LanguageLabels
{
    /// <summary>
    /// The strings the code looks up by key, from this assembly's LanguageLabels resource. A key
    /// the resource does not hold comes back as the key itself.
    /// </summary>
    public static class Parameters
    {
        private static readonly ResourceManager _resources = new ResourceManager("WebLanguageUtils.LanguageLabels", Assembly.GetExecutingAssembly());

        public static string GetString(string key)
        {
            return _resources.GetString(key) ?? key;
        }
    }
}

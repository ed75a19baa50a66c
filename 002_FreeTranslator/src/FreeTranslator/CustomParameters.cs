/*
 * Holds two installer values, keyed MyCustomParameter and MyOtherCustomParameter, as read-only
 * strings. They are filled either from the install context's parameters or from a saved-state
 * dictionary.
 */
namespace FreeTranslator
{
    using System;
    using System.Configuration.Install;
    using System.Windows.Forms;

    public class CustomParameters
    {
        private string _myCustomParameter;
        private string _myOtherCustomParameter;

        public string MyCustomParameter
        {
            get
            {
                return _myCustomParameter;
            }
        }
        public string MyOtherCustomParameter
        {
            get
            {
                return _myOtherCustomParameter;
            }
        }

        /// <summary>
        /// Context parameters are a string dictionary, so a name not passed to the installer yields
        /// null.
        /// </summary>
        public CustomParameters(InstallContext installContext)
        {
            _myCustomParameter = installContext.Parameters["MyCustomParameter"];
            _myOtherCustomParameter = installContext.Parameters["MyOtherCustomParameter"];
        }

        /// <summary>
        /// Each key is checked first, so an absent key leaves its field null; a non-string value
        /// would make the cast throw.
        /// </summary>
        public CustomParameters(System.Collections.IDictionary savedState)
        {
            if (savedState.Contains("MyCustomParameter"))
            {
                _myCustomParameter = (string)savedState["MyCustomParameter"];
            }
            if (savedState.Contains("MyOtherCustomParameter"))
            {
                _myOtherCustomParameter = (string)savedState["MyOtherCustomParameter"];
            }
        }

    }
}

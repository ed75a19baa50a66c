/*
 * Declares a WCF client for a SOAP translation service: the LanguageService contract with four
 * operations and two data contracts, and LanguageServiceClient, which opens a channel to that
 * contract over a BasicHttpBinding. Each client method forwards its arguments unchanged to the
 * channel, wrapped in TranslatorBase.CallService. The StrConstants strings supply the SOAP actions
 * and the XML namespaces of the messages and data members, so they must match what the service
 * expects.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace WebUtils.TranslatorService
{
    /// <summary>
    /// The translator's SOAP LanguageService, with the operations this program calls, over
    /// basicHttpBinding at the serviceUrl setting of the program's config file.
    /// </summary>
    [ServiceContract(Namespace = StrConstants.ServiceNamespace, ConfigurationName = "TranslatorService.LanguageService")]
    public interface LanguageService
    {
        /// <summary>
        /// The action is the service namespace followed by /LanguageService/ and the operation
        /// name, and the reply action adds Response, as in .../LanguageService/Translate and
        /// .../LanguageService/TranslateResponse; every operation follows this pattern.
        /// </summary>
        [OperationContract(Action = StrConstants.ServiceNamespace + "/LanguageService/Translate", ReplyAction = StrConstants.ServiceNamespace + "/LanguageService/TranslateResponse")]
        string Translate(string appId, string text, string from, string to, string contentType, string category, string user);

        [OperationContract(Action = StrConstants.ServiceNamespace + "/LanguageService/TranslateArray", ReplyAction = StrConstants.ServiceNamespace + "/LanguageService/TranslateArrayResponse")]
        TranslateArrayResponse[] TranslateArray(string appId, string[] texts, string from, string to, TranslateOptions options);

        [OperationContract(Action = StrConstants.ServiceNamespace + "/LanguageService/GetLanguagesForTranslate", ReplyAction = StrConstants.ServiceNamespace + "/LanguageService/GetLanguagesForTranslateResponse")]
        string[] GetLanguagesForTranslate(string appId);

        [OperationContract(Action = StrConstants.ServiceNamespace + "/LanguageService/GetLanguageNames", ReplyAction = StrConstants.ServiceNamespace + "/LanguageService/GetLanguageNamesResponse")]
        string[] GetLanguageNames(string appId, string locale, string[] languageCodes, bool useSpokenVariant);
    }

    /// <summary>
    /// Each member goes over the wire as an XML element named after its property, in the
    /// DataNamespace namespace. With any other namespace the service would not read the members,
    /// and answers would leave them unset.
    /// </summary>
    [DataContract(Namespace = StrConstants.DataNamespace)]
    public class TranslateOptions
    {
        [DataMember]
        public string Category { get; set; }
        [DataMember]
        public string ContentType { get; set; }
    }

    [DataContract(Namespace = StrConstants.DataNamespace)]
    public class TranslateArrayResponse
    {
        [DataMember]
        public string TranslatedText { get; set; }
    }

    public static class StrConstants
    {
        internal const string ServiceNamespace = "http://api.microsofttranslator.com/V2";
        internal const string DataNamespace = "http://schemas.datacontract.org/2004/07/Microsoft.MT.Web.Service.V2";
        /// <summary>
        /// The locale the language names are asked in.
        /// </summary>
        public const string LangNames = "en";
    }

    public class LanguageServiceClient : ClientBase<LanguageService>, LanguageService
    {
        /// <summary>
        /// Reads the serviceUrl setting when the client is constructed and pairs it with a
        /// BasicHttpBinding that has default settings, so no endpoint entry in the configuration is
        /// needed.
        /// </summary>
        public LanguageServiceClient()
            : base(new BasicHttpBinding(), new EndpointAddress(WebLanguageUtils.Properties.Settings.Default.serviceUrl))
        {
        }

        /// <summary>
        /// Lets a caller supply its own binding and address instead of the setting.
        /// </summary>
        public LanguageServiceClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public string Translate(string appId, string text, string from, string to, string contentType, string category, string user)
        {
            // The channel call goes to TranslatorBase.CallService as a lambda, and this method
            // returns whatever CallService returns.
            return TranslatorBase.CallService(() => Channel.Translate(appId, text, from, to, contentType, category, user));
        }

        public TranslateArrayResponse[] TranslateArray(string appId, string[] texts, string from, string to, TranslateOptions options)
        {
            return TranslatorBase.CallService(() => Channel.TranslateArray(appId, texts, from, to, options));
        }

        public string[] GetLanguagesForTranslate(string appId)
        {
            return TranslatorBase.CallService(() => Channel.GetLanguagesForTranslate(appId));
        }

        public string[] GetLanguageNames(string appId, string locale, string[] languageCodes, bool useSpokenVariant)
        {
            return TranslatorBase.CallService(() => Channel.GetLanguageNames(appId, locale, languageCodes, useSpokenVariant));
        }
    }
}

/*
 * Gets and caches an OAuth access token for the translator service. The constructor fetches one at
 * once, and GetAccessToken hands back the cached token until _expires has passed, then fetches a
 * new one. RequestToken posts the client-credentials form to the tokenUrl setting, reads the JSON
 * answer into AdmAccessToken and sets _expires as a side effect. Every request goes through
 * TranslatorBase.CallService, so it runs without the caller's synchronization context.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;

namespace WebUtils
{
    /// <summary>
    /// The token service's answer.
    /// </summary>
    [DataContract]
    public class AdmAccessToken
    {
        /// <summary>
        /// The DataMember property names must match the JSON keys of the answer, so these names
        /// cannot be renamed freely.
        /// </summary>
        [DataMember]
        public string access_token { get; set; }
        [DataMember]
        public string token_type { get; set; }
        [DataMember]
        public string expires_in { get; set; }
        [DataMember]
        public string scope { get; set; }
    }

    /// <summary>
    /// Gets an access token for one client account from the token service (the tokenUrl setting)
    /// when made, and a new one once it has expired. A refused account throws WebException.
    /// </summary>
    public class AdmAuthentication
    {
        private const string _scope = "http://api.microsofttranslator.com";
        private AdmAccessToken _token;
        /// <summary>
        /// Holds DateTime.MinValue until RequestToken first sets it, so it only has meaning after
        /// the constructor has run.
        /// </summary>
        private DateTime _expires;

        public string ClientId { get; private set; }
        public string ClientSecret { get; private set; }

        public AdmAuthentication(string clientId, string clientSecret)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            _token = TranslatorBase.CallService(RequestToken);
        }

        public AdmAccessToken GetAccessToken()
        {
            if (DateTime.Now >= _expires)
            {
                _token = TranslatorBase.CallService(RequestToken);
            }
            return _token;
        }

        private AdmAccessToken RequestToken()
        {
            // Each value is URL-encoded so that a secret holding & or = cannot split or corrupt
            // the form fields.
            string body = string.Format("grant_type=client_credentials&client_id={0}&client_secret={1}&scope={2}",
                HttpUtility.UrlEncode(ClientId), HttpUtility.UrlEncode(ClientSecret), HttpUtility.UrlEncode(_scope));
            WebRequest request = WebRequest.Create(WebLanguageUtils.Properties.Settings.Default.tokenUrl);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            byte[] bytes = Encoding.ASCII.GetBytes(body);
            // ContentLength has to be set before GetRequestStream is called.
            request.ContentLength = bytes.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                AdmAccessToken token = (AdmAccessToken)new DataContractJsonSerializer(typeof(AdmAccessToken)).ReadObject(stream);
                int seconds;
                // If expires_in is missing or not an integer, seconds stays 0 and the token counts
                // as expired at once, so every later call fetches a new one; "600" gives a renewal
                // after 570 seconds.
                int.TryParse(token.expires_in, NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds);
                // renewed a little before the service stops taking it
                _expires = DateTime.Now.AddSeconds(Math.Max(0, seconds - 30));
                return token;
            }
        }
    }
}

/*
 * Translates text through the Microsoft Translator service, using a static pool of client
 * credentials that all instances share. The private constructor and the static helpers make sure
 * _authentication holds an AdmAuthentication built from one pool entry. Translate and
 * TranslateArray fetch a bearer token from it for each WCF call. On a sender fault they drop that
 * credential and retry with the next, throwing once the pool is empty. LoadPersistedData loads
 * stored credentials and endpoint links into the static fields and may schedule a promotional
 * form. A form-post path (Url, GetPostData, parseContent) switches its request body and response
 * parsing on _bUseGoogleApi.
 */
using System;
using System.Net;
using System.IO;
using System.Xml;
using System.Text;
using System.Xml.Serialization;
using System.Web;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Forms;

namespace WebUtils
{
	/// <summary>
	/// Translator backed by the Microsoft Translator service.
	/// </summary>
	public partial class BingTranslator : TranslatorBase
	{
		/// <summary>
		/// Built-in language list in the same item/option shape that GetAvailableLanguagesAsXML
		/// extends; it is the starting document for the uncached list.
		/// </summary>
		public const string xmlLanguages =
			@"<?xml version=""1.0"" encoding=""UTF-8""?>" +
			@"<item>" +
			@"<option value=""ar"">Arabic</option>" +
			@"<option value=""bs-Latn"">Bosnian (Latin)</option>" +
			@"<option value=""bg"">Bulgarian</option>" +
			@"<option value=""ca"">Catalan</option>" +
			@"<option value=""zh-CHS"">Chinese (China)</option>" +
			@"<option value=""zh-CHT"">Chinese Traditional</option>" +
			@"<option value=""hr"">Croatian</option>" +
			@"<option value=""cs"">Czech</option>" +
			@"<option value=""da"">Danish</option>" +
			@"<option value=""nl"">Dutch</option>" +
			@"<option value=""en"">English</option>" +
			@"<option value=""et"">Estonian</option>" +
			@"<option value=""fi"">Finnish</option>" +
			@"<option value=""fr"">French</option>" +
			@"<option value=""de"">German</option>" +
			@"<option value=""el"">Greek</option>" +
			@"<option value=""ht"">Haitian Creole</option>" +
			@"<option value=""he"">Hebrew</option>" +
			@"<option value=""hi"">Hindi</option>" +
			@"<option value=""mww"">Hmong Daw</option>" +
			@"<option value=""hu"">Hungarian</option>" +
			@"<option value=""id"">Indonesian</option>" +
			@"<option value=""it"">Italian</option>" +
			@"<option value=""ja"">Japanese</option>" +
			@"<option value=""sw"">Kiswahili</option>" +
			@"<option value=""tlh"">Klingon</option>" +
			@"<option value=""tlh-Qaak"">Klingon (pIqaD)</option>" +
			@"<option value=""ko"">Korean</option>" +
			@"<option value=""lv"">Latvian</option>" +
			@"<option value=""lt"">Lithuanian</option>" +
			@"<option value=""ms"">Malay</option>" +
			@"<option value=""mt"">Maltese</option>" +
			@"<option value=""yua"">Yucatec Maya</option>" +
			@"<option value=""no"">Norwegian</option>" +
			@"<option value=""otq"">Querétaro Otomi</option>" +
			@"<option value=""fa"">Persian</option>" +
			@"<option value=""pl"">Polish</option>" +
			@"<option value=""pt"">Portuguese</option>" +
			@"<option value=""ro"">Romanian</option>" +
			@"<option value=""ru"">Russian</option>" +
			@"<option value=""sr-Cyrl"">Serbian (Cyrillic)</option>" +
			@"<option value=""sr-Latn"">Serbian (Latin)</option>" +
			@"<option value=""sk"">Slovak</option>" +
			@"<option value=""sl"">Slovenian</option>" +
			@"<option value=""es"">Spanish</option>" +
			@"<option value=""sv"">Swedish</option>" +
			@"<option value=""th"">Thai</option>" +
			@"<option value=""tr"">Turkish</option>" +
			@"<option value=""uk"">Ukrainian</option>" +
			@"<option value=""ur"">Urdu</option>" +
			@"<option value=""vi"">Vietnamese</option>" +
			@"<option value=""cy"">Welsh</option>" +
			@"</item>";

		public static string _ClientId = null;
		public static string _ClientSecret = null;
		/// <summary>
		/// Current authenticator. It stays null until the constructor succeeds with a pool entry,
		/// and is reset whenever its credential is dropped.
		/// </summary>
		internal static AdmAuthentication _authentication;
		/// <summary>
		/// Credential pool keyed by client id, shared by every instance and static method.
		/// Translations remove the entry whose id caused a sender fault, so the pool only shrinks
		/// unless LoadPersistedData or GetAvailableLanguagesAsXML refill it.
		/// </summary>
		private static Dictionary<string, string> _credentials = new Dictionary<string, string>();
		private static SloganForm _sloganForm;
		/// <summary>
		/// Selects between the two endpoints in Url, the two body formats in GetPostData and the
		/// two parsers in parseContent.
		/// </summary>
		public static bool _bUseGoogleApi = false;

		/// <summary>
		/// Default endpoints. LoadPersistedData replaces each with the CDATA text of
		/// BingTranslator/browserLink or BingTranslator/jsonLink when present.
		/// </summary>
		private static string _browserLink = @"https://api.microsofttranslator.com/v2/Http.svc/Translate";
		private static string _jsonLink = @"https://api.microsofttranslator.com/V2/Ajax.svc/Translate";

		/// <summary>
		/// Cached delegate, so ShowSloganDelayed reuses one Action for every scheduled run.
		/// </summary>
		private static Action _showSloganAction;
		/// <summary>
		/// Seeds the pool with the single _ClientId/_ClientSecret pair when both are non-blank, and
		/// otherwise with the three listed entries.
		/// </summary>
		static BingTranslator()
		{
			if (!string.IsNullOrWhiteSpace(_ClientId) && !string.IsNullOrWhiteSpace(_ClientSecret))
			{
				_credentials.Add(_ClientId, _ClientSecret);
				return;
			}

			_credentials.Add("YOUR_CLIENT_ID_1", "YOUR_CLIENT_SECRET_1");
			_credentials.Add("YOUR_CLIENT_ID_2", "YOUR_CLIENT_SECRET_2");
			_credentials.Add("YOUR_CLIENT_ID_3", "YOUR_CLIENT_SECRET_3");
		}

		private string _inputText = string.Empty;
		private string _outputText = string.Empty;


		/// <summary>
		/// Ensures _authentication is set. If one already exists, it only restores that pair into
		/// an empty pool. Otherwise it tries pool entries in enumeration order and keeps the first
		/// AdmAuthentication whose construction does not throw. Any exception moves on to the next
		/// entry, so if every entry fails _authentication stays null.
		/// </summary>
		private BingTranslator()
		{
			if (_authentication != null)
			{
				if (_credentials.Count == 0)
				{
					_credentials.Add(_authentication.ClientId, _authentication.ClientSecret);
				}
				return;
			}

			foreach (KeyValuePair<string, string> entry in _credentials)
			{
				try
				{
					_authentication = new AdmAuthentication(entry.Key, entry.Value);
					break;
				}
				catch (WebException e)
				{
					switch (e.Status)
					{
						case WebExceptionStatus.ProtocolError:
							continue;

						default:
							continue;
					}
				}
				catch (Exception)
				{
					continue;
				}
			}
		}

		/// <summary>
		/// Sends a GET to the configured detect URL with the URL-encoded text and the bearer
		/// header, then reads the body as a DataContract-serialized string holding the language
		/// code. The finally block closes the response whether reading succeeds or throws, and
		/// errors propagate to the caller.
		/// </summary>
		private static string DetectLanguage(string _authToken, string _inputStr)
		{
			Console.WriteLine("Time: {0} \n" + _inputStr);
			var url = WebLanguageUtils.Properties.Settings.Default.detectUrl + "?&text=" + HttpUtility.UrlEncode(_inputStr);
			var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
			httpWebRequest.Headers.Add("Authorization", _authToken);

			WebResponse response = null;
			try
			{
				response = httpWebRequest.GetResponse();
				using (Stream stream = response.GetResponseStream())
				{
					DataContractSerializer dcs = new DataContractSerializer(typeof(string));
					string languageString = (string)dcs.ReadObject(stream);
					Console.WriteLine(String.Format("Language detected: {0}", languageString));
					return languageString;
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				if (response != null)
				{
					response.Close();
					response = null;
				}
			}
		}

		/// <summary>
		/// Logs the exception. When the server sent a response, it reads that body as ASCII and
		/// prints it with the exception status; this consumes and disposes e.Response.
		/// </summary>
		private static void ProcessWebException(WebException e)
		{
			Console.WriteLine("-- WebException: {0}", e.ToString());
			string strResponse = string.Empty;
			if (e.Response != null)
			{
				using (HttpWebResponse response = (HttpWebResponse)e.Response)
				using (Stream response_stream = response.GetResponseStream())
				using (StreamReader stream_reader = new StreamReader(response_stream, Encoding.ASCII))
					strResponse = stream_reader.ReadToEnd();
			}

			Console.WriteLine("Http statusCode: {0}\nHttp statusDescription: {1}", e.Status, strResponse);
		}






		/// <summary>
		/// Loads the base persisted document, then copies the stored client id and secret into the
		/// static fields, using an empty string when either is absent. When both are non-blank and
		/// the pool lacks that exact id/secret pair, the pool is cleared and holds only that pair.
		/// Example: the pool has id A with secret X and the stored values are A with Y, so the pool
		/// becomes {A: Y}.
		/// </summary>
		public static XmlDocument LoadPersistedData()
		{
			string binFolder = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

			// Uses the creation time of the folder holding the assembly; once more than seven days
			// have passed since then, a slogan run is scheduled.
			DateTime date = File.GetCreationTime(binFolder);
			date = date.AddDays(+7);
			if (DateTime.Now > date)
			{
				ShowSloganDelayed();
			}



			XmlDocument doc = TranslatorBase.LoadPersistedData();

			_ClientId = (doc.DocumentElement[_Key_ClientId] == null) ? string.Empty : doc.DocumentElement[_Key_ClientId].InnerText;
			_ClientSecret = (doc.DocumentElement[_Key_ClientSecret] == null) ? string.Empty : doc.DocumentElement[_Key_ClientSecret].InnerText;
			if (!string.IsNullOrWhiteSpace(_ClientId) && !string.IsNullOrWhiteSpace(_ClientSecret))
			{
				string secret;
				if (!_credentials.TryGetValue(_ClientId, out secret) || secret != _ClientSecret)
				{
					_credentials.Clear();
					_credentials.Add(_ClientId, _ClientSecret);
				}
			}

			if (doc != null)
			{
				XmlElement ownerDocument = doc.DocumentElement;
				XmlNode selectSingleNode = doc.SelectSingleNode("BingTranslator/browserLink");
				if (selectSingleNode != null)
				{
					XmlCDataSection sec = selectSingleNode.FirstChild as XmlCDataSection;
					if (sec != null)
					{
						_browserLink = sec.InnerText;
					}
				}
				selectSingleNode = doc.SelectSingleNode("BingTranslator/jsonLink");
				if (selectSingleNode != null)
				{
					XmlCDataSection sec2 = selectSingleNode.FirstChild as XmlCDataSection;
					if (sec2 != null)
					{
						_jsonLink = sec2.InnerText;
					}
				}
			}

			return doc;
		}





		/// <summary>
		/// Schedules ShowSlogan on the scheduler of the caller's synchronization context, so it
		/// runs later on that thread. Without a current context FromCurrentSynchronizationContext
		/// throws, and the empty catch means no slogan is shown.
		/// </summary>
		private static void ShowSloganDelayed()
		{
			try
			{
				TaskScheduler taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

				if (_showSloganAction == null)
				{
					_showSloganAction = new Action(ShowSlogan);
				}
				Task.Factory.StartNew(_showSloganAction, CancellationToken.None, TaskCreationOptions.AttachedToParent, taskScheduler);
			}
			catch
			{
			}
			return;
		}


		

		/// <summary>
		/// Calls the HTTP translate endpoint with the URL-encoded text and the given language
		/// codes, reads the body as UTF-8 and parses it as an XML document. Exceptions from the
		/// request or the XML parse reach the caller.
		/// </summary>
		private static XmlDocument TranslateHttp(string strText, string authToken, string from, string to)
		{
			string str = "https://api.microsofttranslator.com/v2/Http.svc/Translate?text=" + HttpUtility.UrlEncode(strText) + "&to=" + to + "&from=" + from;
			WebRequest wr = WebRequest.Create(str);
			wr.Headers.Add("Authorization", authToken);
			WebResponse objResponse = null;
			objResponse = wr.GetResponse();
			Stream rawStream = objResponse.GetResponseStream();
			Encoding aEncode = Encoding.GetEncoding("utf-8");
			StreamReader psReadStream = new StreamReader(rawStream, aEncode);
			string strResult = psReadStream.ReadToEnd();
			XmlDocument xmlResult = new XmlDocument();
			xmlResult.LoadXml(strResult);

			return xmlResult;
		}

		
		internal sealed partial class FormDataRequest
		{
			private bool _finished;
			private RequestMethod _method;
			private Encoding _encoding;
			private bool _escapeUriString;
			private string _boundary;
			private BinaryWriter _writer;
			private MemoryStream _stream;
			private string _contentType;
			private Uri _url;
			/// <summary>
			/// Defaults to UTF-8, POST and a fixed boundary prefix; the URL and escape flag come
			/// from the caller.
			/// </summary>
			internal FormDataRequest(Uri url, bool escapeUriString)
			{
				this._encoding = System.Text.Encoding.UTF8;
				this._boundary = "---------------------------";
				this._url = url;
				this._method = RequestMethod.Post;
				this._escapeUriString = escapeUriString;
			}
		}

		/// <summary>
		/// Translates all strings in one WCF call and returns the translations in response order.
		/// Non-empty from/to update FromLang/ToLang first. A failure of the first token fetch only
		/// logs and waits for a key, because the loop fetches a fresh token on each attempt anyway.
		/// Any fault other than a sender fault, and a sender fault with no credential left, is
		/// rethrown. Returns null only when the pool is already empty before an attempt.
		/// </summary>
		public string[] TranslateArray(string[] strTextArray, string from = null, string to = null)
		{
			if (!string.IsNullOrEmpty(from)) FromLang = from;
			if (!string.IsNullOrEmpty(to)) ToLang = to;

			AdmAccessToken token = null;
			string authToken = null;

			try
			{
				token = _authentication.GetAccessToken();
				authToken = "Bearer " + token.access_token;
			}
			catch (WebException e)
			{
				ProcessWebException(e);

				Console.WriteLine("Authentication Failed, Press any key to exit.");
				Console.ReadKey(true);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				Console.WriteLine("Authentication Failed, Press any key to exit.");
				Console.ReadKey(true);
			}

			WebUtils.TranslatorService.LanguageServiceClient client = new WebUtils.TranslatorService.LanguageServiceClient();

			WebUtils.TranslatorService.TranslateOptions options = new WebUtils.TranslatorService.TranslateOptions();

			while (_credentials.Count > 0)
			{
				//set http header. 
				HttpRequestMessageProperty httpRequestProperty = new HttpRequestMessageProperty();
				httpRequestProperty.Method = "POST";

				token = _authentication.GetAccessToken();
				authToken = "Bearer " + token.access_token;
				httpRequestProperty.Headers.Add("Authorization", authToken);

				// The scope attaches the Authorization header to the next outgoing message on the
				// client's channel, so the property must be set inside the scope before the call.
				using (OperationContextScope scope = new OperationContextScope(client.InnerChannel))
				{
					OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = httpRequestProperty;
					try
					{
						var resp = client.TranslateArray("", strTextArray, FromLang, ToLang, options);

						Console.WriteLine("Result:");
						for (int i = 0; i < resp.Length; i++)
						{
							Console.WriteLine("{0} --> {2}{1}", strTextArray[i], Environment.NewLine, resp[i].TranslatedText, Environment.NewLine);
						}
						// Produces one output string per response item through GetTranslatedText.
						return resp.Select(GetTranslatedText).ToArray();
					}
					catch (System.ServiceModel.FaultException ex)
					{
						if (ex.Code.IsSenderFault)
						{
							// Removes the failing id and rebuilds _authentication from the first
							// remaining pool entry. Retries therefore walk the pool until one
							// succeeds or none are left.
							_credentials.Remove(_authentication.ClientId);

							_authentication = null;
							if (_credentials.Any())
							{
								var kvp = _credentials.First();
								_authentication = new AdmAuthentication(kvp.Key, kvp.Value);
							}
							else
							{
								throw;
							}
						}
						else
						{
							throw;
						}
					}
					catch (Exception)
					{
						throw;
					}
				}
			}
			return null;
		}

		

		/// <summary>
		/// Translates one string with the same credential-rotation retry as TranslateArray. Returns
		/// the input unchanged when source and target languages match, and an empty string if the
		/// pool is empty before any attempt. The header property is created once, and Headers.Set
		/// overwrites the Authorization value on each retry.
		/// </summary>
		public override string Translate(string strText, string from = null, string to = null)
		{
			if (!string.IsNullOrEmpty(from)) FromLang = from;
			if (!string.IsNullOrEmpty(to)) ToLang = to;

			if (FromLang == ToLang)
			{
				return strText;
			}

			string authToken;

			WebUtils.TranslatorService.LanguageServiceClient client = new WebUtils.TranslatorService.LanguageServiceClient();

			//set http header.
			HttpRequestMessageProperty httpRequestProperty = new HttpRequestMessageProperty();
			httpRequestProperty.Method = "POST";

			_outputText = string.Empty;

			while (_credentials.Count > 0)
			{
				var token = _authentication.GetAccessToken();
				authToken = "Bearer " + token.access_token;

				httpRequestProperty.Headers.Set("Authorization", authToken);

				using (OperationContextScope scope = new OperationContextScope(client.InnerChannel))
				{
					OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = httpRequestProperty;
					try
					{
						// The bearer string is also passed as the first argument, together with
						// the plain-text content type and the general category.
						_outputText = client.Translate(authToken, strText, FromLang, ToLang, "text/plain", "general", null);
						return _outputText;
					}
					catch (System.ServiceModel.FaultException ex)
					{
						if (ex.Code.IsSenderFault)
						{
							_credentials.Remove(_authentication.ClientId);

							_authentication = null;
							if (_credentials.Any())
							{
								var kvp = _credentials.First();
								_authentication = new AdmAuthentication(kvp.Key, kvp.Value);
							}
							else
							{
								throw;
							}
						}
						else
						{
							throw;
						}
					}
					catch (Exception)
					{
						throw;
					}
				}
			}

			return _outputText;
		}

		bool ValidateLanguages(string s)
		{
			s = FromLang;
			s = ToLang;
			return false;
		}
		

		/// <summary>
		/// Endpoint for the form-post path, chosen by _bUseGoogleApi.
		/// </summary>
		override protected string Url
		{
			get
			{
				if (_bUseGoogleApi)
				{
					return "http://www.google.com/uds/Gtranslate";
				}
				else
				{
					return @"https://www.googleapis.com/language/translate/v2?format=html";
				}
			}
		}

		/// <summary>
		/// When both the marker and return groups matched, rebuilds the text from the format string
		/// with marker as {0} and return as {1}. Otherwise, or if formatting throws, it returns the
		/// matched text unchanged.
		/// </summary>
		private static string ReplaceMarker(Match m)
		{
			 
			string s = default(string);

			string match2String = m.Value;
			try
			{
				if (m.Groups[@"marker"].Success && m.Groups[@"return"].Success)
				{
					match2String = string.Format(@"\x18\x17{0}\x18\x17{1}{0}{1}",
																			m.Groups[@"marker"].Value,
																			m.Groups[@"return"].Value
											);
				}
				s = match2String;
			}
			catch
			{
				s = match2String;
			}

			return s;
		}

		/// <summary>
		/// Builds the language list as XML. On the uncached path it constructs a BingTranslator so
		/// that _authentication is set, fetches codes and names under a bearer header, and appends
		/// one option per code after the built-in options, pairing names with codes by index. When
		/// cached, or on any failure, the result is an empty item element. In every case the
		/// finally block appends a _defCkField element holding the Base64 of the UTF-8 short date
		/// string of _ckDate.
		/// </summary>
		public static XmlDocument GetAvailableLanguagesAsXML(bool bcached)
		{
			XmlDocument xmlResult = null;
			try
			{

				// Restores the active credential into an emptied pool, so the constructor and
				// later translations have an entry to use.
				if (_credentials.Count == 0)
				{
					if (_authentication != null)
					{
						_credentials.Add(_authentication.ClientId, _authentication.ClientSecret);
					}
				}

				if (!bcached)
				{
					WebUtils.TranslatorService.LanguageServiceClient client = new WebUtils.TranslatorService.LanguageServiceClient();
					
					HttpRequestMessageProperty httpRequestProperty = new HttpRequestMessageProperty();
					httpRequestProperty.Method = "POST";

					var dummy = new BingTranslator();

					var token = _authentication.GetAccessToken();
					string authToken = "Bearer " + token.access_token;

					httpRequestProperty.Headers.Add("Authorization", authToken);

					using (OperationContextScope scope = new OperationContextScope(client.InnerChannel))
					{
						OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = httpRequestProperty;
						string[] languageCodes = client.GetLanguagesForTranslate("");
						string[] languageNames = client.GetLanguageNames("", WebUtils.TranslatorService.StrConstants.LangNames, languageCodes, true);

						xmlResult = new XmlDocument();
						xmlResult.LoadXml(xmlLanguages);
						XmlElement documentElement = xmlResult.DocumentElement;
						for (int i = 0; i < languageCodes.Length; i++)
						{
							XmlElement element = xmlResult.CreateElement(@"option");
							XmlText text = xmlResult.CreateTextNode(languageNames[i]);
							element.AppendChild(text);
							documentElement.AppendChild(element);
							XmlAttribute newAttr = xmlResult.CreateAttribute(@"value");
							newAttr.Value = languageCodes[i];
							element.SetAttribute(@"value", languageCodes[i]);
						}
					}
				}
			}
			catch
			{
				xmlResult = null;
			}
			finally
			{
				if (xmlResult == null)
				{
					xmlResult = new XmlDocument();
					xmlResult.LoadXml(@"<item/>");
				}
				XmlElement element2 = xmlResult.CreateElement(_defCkField);
				xmlResult.DocumentElement.AppendChild(element2);

				byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(TranslatorBase._ckDate.ToShortDateString());
				string returnValue = System.Convert.ToBase64String(toEncodeAsBytes);
				element2.InnerText = returnValue;
			}

			return xmlResult;
		}

		/// <summary>
		/// Builds the form body from FromLang, ToLang and the encoded _inputText. With
		/// _bUseGoogleApi the pair is sent as langpair=from%7Cto (%7C is the encoded vertical bar).
		/// Example: en and fr give "v=1.0&amp;langpair=en%7Cfr&amp;q=...".
		/// </summary>
		override protected string GetPostData()
		{
			string data = null;
			if (_bUseGoogleApi)
			{
				data = string.Format("v=1.0&langpair={0}%7C{1}&q={2}", FromLang, ToLang, TranslatorBase.UrlEncoder.Encode(_inputText));
			}
			else
			{
				data = string.Format("from={0}&to={1}&text={2}", FromLang, ToLang, TranslatorBase.UrlEncoder.Encode(_inputText));
			}

			return data;
		}

		/// <summary>
		/// Parses Content into _outputText. Google mode deserializes the JSON and concatenates each
		/// sentence's trans. The other mode concatenates every regex capture with no separator, so
		/// segments "Hola" and "mundo" give "Holamundo". Non-empty results are then decoded by
		/// StringParser.DecodeText.
		/// </summary>
		override protected void parseContent()
		{
			_outputText = "";
			if (_bUseGoogleApi)
			{
				GoogleResult res = ParseGoogleResult(Content);
				if (res != null)
					res.sentences.ForEach(AppendSentence);

				if (Content.Contains("ORIG"))
				{
					_outputText = StringParser.ExtractDelimitedString(@"", @"", Content);
				}
				if (_outputText.Length > 0)
				{
					_outputText = StringParser.DecodeText(_outputText, SpecialFormat);
				}
			}
			else
			{
				// Lazy match between "TranslatedText":" and the next "}, so each translated
				// segment is matched separately, as group arg1.
				Regex _regex = new Regex(@"(?<=(""TranslatedText"":""))(?<arg1>.*?)(?=(""}))", RegexOptions.Multiline | RegexOptions.Compiled);
				MatchCollection mc = _regex.Matches(Content);

				StringParser oStringParser = new StringParser(Content);



				// Capacity is twice the input length, as room for the concatenated result.
				StringBuilder sb = new StringBuilder(_inputText.Length * 2);
				foreach (Match tmatch in mc)
				{
					if (tmatch.Success && tmatch.Groups[@"arg1"].Success)
					{
						sb.Append(tmatch.Groups[@"arg1"].Value);
					}
				}
				_outputText = sb.ToString();
				sb.Clear();

				if (_outputText.Length > 0)
				{
					// An empty SpecialFormat is passed to the decoder as null.
					if (string.IsNullOrEmpty(SpecialFormat))
					{
						_outputText = StringParser.DecodeText(_outputText, null);
					}
					else
					{
						_outputText = StringParser.DecodeText(_outputText, SpecialFormat);
					}
				}
			}
		}
		/// <summary>
		/// Detects the language of phrase. It returns null for a null or empty phrase, and the code
		/// mapped by Translator.MapLanguageCode on success. When authentication or detection
		/// throws, it logs and returns an empty string. isReliable is true, and confidence 1.0,
		/// only when the service returned a non-blank code; error is always empty.
		/// </summary>
		public static string GuessLanguage(string phrase, out string languageString, out bool isReliable, out double confidence, out string error)
		{
			languageString = null;
			isReliable = false;
			confidence = 0.0;
			error = "";

			IWebProxy proxy = WebRequest.DefaultWebProxy;

			if (string.IsNullOrEmpty(phrase))
				return null;


			var i = 1877;

			string strText = null;
			int lastPos;

			float rate = 1;
			// Shrinks the sample to at most 500 decoded characters. Each pass requests rate*1877
			// characters and then rescales rate by 500 divided by the decoded length. Example: if
			// the first page decodes to 1000 characters, rate becomes 0.5 and the next request
			// asks for 938.
			do
			{
				strText = StringParser.GetPagedText(phrase, (int)(rate * i), 0, out lastPos, null);
				strText = StringParser.DecodeText(strText, null);
				rate = rate * 500 / strText.Length;
			} while (strText.Length > 500);

			if (strText.Length > 500)
			{
				throw new InvalidOperationException("Attemp to extract sample text failled. phrase = " + strText + " !!! >> " + phrase);
			}



			AdmAccessToken token = null;
			string authToken = null;

			try
			{
				// Construction makes sure _authentication is set before the token fetch.
				var dummy = new BingTranslator();

				token = _authentication.GetAccessToken();
				authToken = "Bearer " + token.access_token;
				languageString = CallService(() => DetectLanguage(authToken, strText));
				isReliable = (string.IsNullOrWhiteSpace(languageString) == false);
				confidence = isReliable ? 1.0 : 0.0;
				return Translator.MapLanguageCode(languageString);
			}
			catch (WebException e)
			{
				ProcessWebException(e);

				Console.WriteLine("Authentication Failed, Press any key to exit.");
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				Console.WriteLine("Authentication Failed, Press any key to exit.");
			}

			return string.Empty;
		}

		/// <summary>
		/// Deserializes the JSON text into a GoogleResult with DataContractJsonSerializer. Any
		/// parse error yields null, which parseContent treats as no sentences.
		/// </summary>
		private static GoogleResult ParseGoogleResult(string ct)
		{
			try
			{
				MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(ct));
				using (ms)
				{
					GoogleResult gr = new GoogleResult();
					DataContractJsonSerializer ser = new DataContractJsonSerializer(gr.GetType());
					gr = ser.ReadObject(ms) as GoogleResult;
					return gr;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Runs on the scheduled thread after a two-second pause. While no form has been created,
		/// each run has about a one-in-ten chance of showing a random slogan owned by the first
		/// open form. Once the form exists, later runs do nothing.
		/// </summary>
		private static void ShowSlogan()
		{
			Thread.Sleep(2000);
			string[] slogans = new string[] { 
					"What used to take 5 hours now takes a half minute!",
					"Translate entire documents via a plugin in just a few clicks!",
					"Available in Word, PowerPoint, Outlook, Access and Excel!",
					"Use wherever you see the Localize tool!",
					"Call your client and enable them to read any document!",
					"Provide high quality translations - in just a few minutes!"};

			if (_sloganForm == null)
			{
				Random rnd = new Random(DateTime.Now.Millisecond);
				if (rnd.Next() % 10 == 0)
				{
					_sloganForm = new SloganForm(slogans[rnd.Next() % slogans.Length]);
					_sloganForm.Show(Application.OpenForms[0]);
				}
			}
		}


		private static string GetTranslatedText(TranslatorService.TranslateArrayResponse s)
		{
			return s.TranslatedText;
		}

		/// <summary>
		/// Appends each sentence's translation to _outputText, which parseContent clears
		/// beforehand.
		/// </summary>
		private void AppendSentence(Sentence sentence)
		{
			_outputText += sentence.trans;
		}

		/// <summary>
		/// Property names match the keys of the JSON response it is deserialized from.
		/// </summary>
		public class GoogleResult
		{
			private List<Sentence> _sentences;

			[DataMember]
			public List<Sentence> sentences
			{
				get
				{
					return _sentences;
				}
				set
				{
					_sentences = value;
				}
			}

			public string src
			{
				get
				{
					return _src;
				}
				set
				{
					_src = value;
				}
			}

			private string _src;

			private int _serverTime;

			public int server_time
			{
				get
				{
					return _serverTime;
				}
				set
				{
					_serverTime = value;
				}
			}
		}

		public class Sentence
		{
			public string trans { get; set; }

			public string orig { get; set; }

			public string translit { get; set; }

			public string src_translit { get; set; }
		}
	}
}

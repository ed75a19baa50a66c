/*
 * Runs the translator's public calls end to end. Each test builds a provider with
 * TranslatorBase.CreateProvider, which takes a provider kind and a from/to pair. It then calls
 * Translate, TranslateArray, the language listing, detection or persisted-data loading, and checks
 * what comes back. The class shares an xUnit collection with the window tests, so tests in both
 * classes run one after another and not in parallel. That matters because LoadPersistedData writes
 * static account fields, and the tests create and delete a settings file beside the assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml;
using WebUtils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// BingTranslator's public calls through the real service client, against the translator
    /// stand-in.
    /// </summary>
    [Collection("stand-ins")]
    public class TranslatorTests
    {
        [Fact]
        public void TranslatesBetweenLanguagePairs()
        {
            // Translate with only the text uses the pair given to CreateProvider, so en to es
            // yields the Spanish phrase.
            Assert.Equal("Hola mundo", TranslatorBase.CreateProvider(null, TranslatorProvider.Bing, "en", "es").Translate("Hello world"));
            // Auto must also produce a working provider, and en to fr shows that the requested
            // pair is honoured rather than a fixed target.
            Assert.Equal("Bonjour monde", TranslatorBase.CreateProvider(null, TranslatorProvider.Auto, "en", "fr").Translate("Hello world"));
        }

        [Fact]
        public void AServerFaultComesBackAtOnce()
        {
            var translator = (BingTranslator)TranslatorBase.CreateProvider(null, TranslatorProvider.Bing, "en", "es");
            // Both calls ask for the target code "xx", which comes back as a fault. Each call runs
            // on a pool thread, so a hang cannot block the test thread itself.
            foreach (Action call in new Action[] { () => translator.Translate("hello", "en", "xx"), () => translator.TranslateArray(new[] { "hello" }, "en", "xx") })
            {
                var task = Task.Run(call);
                // Wait rethrows the task's exception wrapped in an AggregateException, whose
                // InnerException must be the FaultException. If the 20-second wait runs out, Wait
                // returns false, Record.Exception gives null and the InnerException access throws,
                // so a stalled call fails the test instead of passing.
                Assert.IsType<FaultException>(Record.Exception(() => task.Wait(20000)).InnerException);
            }
        }

        [Fact]
        public void SameLanguagesReturnTheTextWithoutRequest()
        {
            TranslatorBase translator = TranslatorBase.CreateProvider(null, TranslatorProvider.Bing, "en", "es");
            // Equal source and target codes give the text back exactly as it was passed in.
            Assert.Equal("Hello world", translator.Translate("Hello world", "es", "es"));
            // CreateProvider throws NotSupportedException for the Google kind instead of returning
            // a provider.
            Assert.Throws<System.NotSupportedException>(() => TranslatorBase.CreateProvider(null, TranslatorProvider.Google, "en", "es"));
        }

        [Fact]
        public void TranslateArrayTranslatesEachText()
        {
            var translator = (BingTranslator)TranslatorBase.CreateProvider(null, TranslatorProvider.Bing, "en", "es");
            // Results come back one per text, in input order.
            Assert.Equal(new[] { "hola", "el gato rojo" }, translator.TranslateArray(new[] { "hello", "the cat red" }, "en", "es"));
            // without languages, the provider's own pair
            var enToFr = (BingTranslator)TranslatorBase.CreateProvider(null, TranslatorProvider.Bing, "en", "fr");
            Assert.Equal(new[] { "bonjour monde" }, enToFr.TranslateArray(new[] { "hello world" }));
        }

        [Fact]
        public void AvailableLanguagesAddFetchedOnesAndTheDate()
        {
            // With false, each language becomes an option element under the item root: its value
            // attribute is the code and its inner text is the name.
            XmlDocument fetched = BingTranslator.GetAvailableLanguagesAsXML(false);
            var options = fetched.SelectNodes("/item/option").Cast<XmlElement>().ToList();
            Assert.Contains(options, o => o.GetAttribute("value") == "ar");
            // Last picks the final option whose code is es, so any earlier duplicate with that
            // code is not checked.
            Assert.Equal("Spanish", options.Last(o => o.GetAttribute("value") == "es").InnerText);
            Assert.NotNull(fetched.SelectSingleNode("/item/ckdate"));

            // With true, no option elements are added, but the ckdate element is still written.
            XmlDocument cached = BingTranslator.GetAvailableLanguagesAsXML(true);
            Assert.Empty(cached.SelectNodes("/item/option"));
            Assert.NotNull(cached.SelectSingleNode("/item/ckdate"));
        }

        [Fact]
        public void GuessLanguageDetectsTheLanguage()
        {
            string lang, error;
            bool reliable;
            double confidence;
            // The return value is the detected code. Of the out values, only the reliability flag
            // is checked here.
            Assert.Equal("es", BingTranslator.GuessLanguage("hola mundo, buenos días", out lang, out reliable, out confidence, out error));
            Assert.True(reliable);
            // Empty input yields null and an unreliable result rather than an exception.
            Assert.Null(BingTranslator.GuessLanguage("", out lang, out reliable, out confidence, out error));
            Assert.False(reliable);
        }

        [Fact]
        public void LoadPersistedDataReadsTheFileOrGivesAnEmptyDocument()
        {
            // The settings file is read from the directory of the assembly that holds
            // BingTranslator, not from the working directory.
            string file = Path.Combine(Path.GetDirectoryName(typeof(BingTranslator).Assembly.Location), "BingTranslator.xml");
            // File.Delete does nothing when the file is absent, so this line only guarantees the
            // missing-file case.
            File.Delete(file);
            // A missing file gives a document holding only the empty root element, and _ClientId
            // is left as an empty string.
            Assert.Equal("<BingTranslator />", BingTranslator.LoadPersistedData().OuterXml);
            Assert.Equal(string.Empty, BingTranslator._ClientId);

            File.WriteAllText(file, "<BingTranslator><ClientId>me</ClientId><ClientSecret>secret</ClientSecret><browserLink><![CDATA[http://127.0.0.1/x]]></browserLink></BingTranslator>");
            try
            {
                // Loading copies ClientId and ClientSecret into static fields, which providers
                // created afterwards use.
                BingTranslator.LoadPersistedData();
                Assert.Equal("me", BingTranslator._ClientId);
                Assert.Equal("secret", BingTranslator._ClientSecret);
                // the persisted account is the one the translator then uses
                Assert.Equal("Hola", TranslatorBase.CreateProvider(null, TranslatorProvider.Bing, "en", "es").Translate("Hello"));
            }
            finally
            {
                // The file is removed even when an assertion fails, so later tests see the
                // missing-file state again.
                File.Delete(file);
            }
        }
    }
}

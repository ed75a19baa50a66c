using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using CommonUtils;

namespace WebUtils
{
    /// <summary>
    /// The translator window: a source box, a translation box and the From and To languages.
    /// Text imported through a plug-in that implements ITextManipulation is translated fragment by
    /// fragment; other text is translated as it is.
    /// </summary>
    public partial class FreeTranslatorForm : Form, IUIMisc
    {
        /// <summary>
        /// The choices kept between runs, in a file in the user's application data.
        /// </summary>
        public class PersistedData
        {
            public string from;
            public string to;
        }

        internal static readonly string _dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FreeLanguageTranslator");
        private static readonly string _fileDataLoc = Path.Combine(_dataFolder, "FreeTranslator.xml");
        /// <summary>
        /// The custom dictionary file, loaded when the window opens and saved by the dictionary
        /// window when it closes.
        /// </summary>
        internal static readonly string _fileDictLoc = Path.Combine(_dataFolder, "CustomDictionary.xml");
        internal CustomDict _dataset = new CustomDict();

        private ITextImport _importer;
        private bool _translating;
        private bool _synchronizing;

        private ITextImportController PlugInImportController
        {
            get { return MEFController.PlugInImportController; }
        }

        public FreeTranslatorForm(string fileName)
        {
            InitializeComponent();
            _openFileDialog.Filter = string.Join("|", PlugInImportController.TextProviders
                .Where(p => !p.Metadata.IsMovie)
                .Select(p => string.Format("{0}({1})|{1}", p.Metadata.Description, p.Metadata.FileExtension))
                .Concat(new[] { "All files|*.*" }));
            LoadLanguages();
            LoadDictionary();
            if (!string.IsNullOrEmpty(fileName))
            {
                Shown += (s, e) => ImportTextFromFile(fileName);
            }
        }

        public CustomDict CustomDictDataset
        {
            get { return _dataset; }
        }

        private void LoadDictionary()
        {
            try
            {
                Directory.CreateDirectory(_dataFolder);
                if (File.Exists(_fileDictLoc))
                {
                    _dataset.ReadXml(_fileDictLoc);
                }
                TranslatorBase.RestoreDataSet(_dataset);
            }
            catch (Exception ex)
            {
                _lblStatus.Text = ex.Message;
            }
        }

        /// <summary>
        /// Opens the dictionary window, owned by this one, on the selected translated text.
        /// </summary>
        private void _btnDictionary_Click(object sender, EventArgs e)
        {
            new CustomDictionaryForm(_rtbTranslation.SelectedText).Show(this);
        }

        /// <summary>
        /// Replaces each text the dictionary corrects for this From/To pair by its correction,
        /// longer texts first, matching case or not as each correction says.
        /// </summary>
        internal string ApplyCorrections(string text)
        {
            var corrections = _dataset.Links.Select(string.Format("From = '{0}' and To = '{1}'", FromPair.Key, ToPair.Key))
                .Select(link => new
                {
                    original = (string)link.GetParentRow("Links_RepositorySource")["Text"],
                    correction = (string)link.GetParentRow("Repository_LinksDestination")["Text"],
                    caseSensitive = (bool)link["CaseSensitive"]
                })
                .OrderByDescending(c => c.original.Length);
            foreach (var c in corrections)
            {
                text = text.ReplaceWords(c.original, c.correction, c.caseSensitive);
            }
            return text;
        }

        /// <summary>
        /// The extensions (".avi") of the plug-ins whose metadata says IsMovie.
        /// </summary>
        public static IEnumerable<string> AllMoviesExtensions
        {
            get
            {
                return MEFController.PlugInImportController.TextProviders
                    .Where(p => p.Metadata.IsMovie)
                    .SelectMany(p => p.Metadata.FileExtension.Replace("*.", ".").Replace(" ", "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    .ToList();
            }
        }

        /// <summary>
        /// Reads the choices of the last run; throws when there are none.
        /// </summary>
        public static void LoadData(out PersistedData data)
        {
            using (var stream = File.OpenRead(_fileDataLoc))
            {
                data = (PersistedData)new XmlSerializer(typeof(PersistedData)).Deserialize(stream);
            }
        }

        private static void SaveData(PersistedData data)
        {
            Directory.CreateDirectory(_dataFolder);
            using (var stream = File.Create(_fileDataLoc))
            {
                new XmlSerializer(typeof(PersistedData)).Serialize(stream, data);
            }
        }

        /// <summary>
        /// Fills From and To with the service's languages (the built-in list when none come back)
        /// and selects the ones of the last run, English to Spanish the first time.
        /// </summary>
        private void LoadLanguages()
        {
            XmlDocument doc = BingTranslator.GetAvailableLanguagesAsXML(false);
            if (doc.SelectNodes("/item/option").Count == 0)
            {
                doc.LoadXml(BingTranslator.xmlLanguages);
            }
            var languages = new List<KeyValuePair<string, string>>();
            foreach (XmlElement option in doc.SelectNodes("/item/option"))
            {
                string code = option.GetAttribute("value");
                if (!languages.Any(l => l.Key == code))
                {
                    languages.Add(new KeyValuePair<string, string>(code, option.InnerText));
                }
            }
            PersistedData data;
            try
            {
                LoadData(out data);
            }
            catch (Exception)
            {
                data = new PersistedData { from = "en", to = "es" };
            }
            foreach (var pair in new[] { Tuple.Create(_cbxFrom, data.from), Tuple.Create(_cbxTo, data.to) })
            {
                pair.Item1.ComboBox.DisplayMember = "Value";
                pair.Item1.ComboBox.ValueMember = "Key";
                pair.Item1.ComboBox.DataSource = new List<KeyValuePair<string, string>>(languages);
                int index = languages.FindIndex(l => l.Key == pair.Item2);
                pair.Item1.ComboBox.SelectedIndex = index < 0 ? 0 : index;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                SaveData(new PersistedData { from = FromPair.Key, to = ToPair.Key });
            }
            catch (Exception ex)
            {
                _lblStatus.Text = ex.Message;
            }
            base.OnFormClosed(e);
        }

        private KeyValuePair<string, string> FromPair
        {
            get { return (KeyValuePair<string, string>)_cbxFrom.SelectedItem; }
        }

        private KeyValuePair<string, string> ToPair
        {
            get { return (KeyValuePair<string, string>)_cbxTo.SelectedItem; }
        }

        /// <summary>
        /// Imports a file through the plug-in whose FileExtension patterns match it; a file no
        /// plug-in reads is taken as plain text. Errors are reported, and false returned.
        /// </summary>
        public bool ImportTextFromFile(string path)
        {
            try
            {
                var plugIn = PlugInFor(path);
                string text;
                Encoding encoding;
                if (plugIn != null)
                {
                    // a movie's plug-in hands back its subtitle's path, whose plug-in splits it
                    text = plugIn.Value.GetAllTextFromFile(ref path, out encoding);
                    _importer = (PlugInFor(path) ?? plugIn).Value;
                }
                else
                {
                    text = File.ReadAllText(path, EncodingEx.GetFileEncoding(path));
                    _importer = null;
                }
                _rtbTranslation.Clear();
                _rtbSource.Text = text;
                _lblStatus.Text = path;
                return true;
            }
            catch (Exception ex)
            {
                _lblStatus.Text = ex.Message;
                MessageBox.Show(this, ex.Message, "Can't import the file", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        private Lazy<ITextImport, ITextImportMetaData> PlugInFor(string path)
        {
            return PlugInImportController.TextProviders.FirstOrDefault(p => p.Metadata.FileExtension.Split(';')
                .Any(pattern => Regex.IsMatch(Path.GetFileName(path), "^" + Regex.Escape(pattern.Trim()).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase)));
        }

        private void _btnOpen_Click(object sender, EventArgs e)
        {
            if (_openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                ImportTextFromFile(_openFileDialog.FileName);
            }
        }

        private void _btnTranslate_Click(object sender, EventArgs e)
        {
            TranslateSource();
        }

        /// <summary>
        /// Translates the source box into the translation box, and with _ckbCalcAccuracy checked
        /// shows how close the translation translated back comes to the source.
        /// </summary>
        internal void TranslateSource()
        {
            _translating = true;
            Cursor = Cursors.WaitCursor;
            try
            {
                var provider = (BingTranslator)TranslatorBase.CreateProvider(this, TranslatorProvider.Bing, FromPair.Key, ToPair.Key);
                var manipulation = _importer as ITextManipulation;
                string source = _rtbSource.Text, translated;
                string[] sources = null, backs = null;
                if (manipulation != null)
                {
                    IList<string[]> fragments = manipulation.GetSplitedText(source);
                    var texts = fragments.Select(f => f[1].TrimEnd('\r', '\n')).ToArray();
                    int[] toTranslate = Enumerable.Range(0, texts.Length).Where(i => texts[i].IndexOf(MEFRepository._strWebSite, StringComparison.InvariantCultureIgnoreCase) < 0).ToArray();
                    string[] pre = toTranslate.Select(i => manipulation.PreTranslation(texts[i])).ToArray();
                    string[] results = provider.TranslateArray(pre, FromPair.Key, ToPair.Key).Select(ApplyCorrections).ToArray();
                    string logo = string.Format(manipulation.LogoFormat, FromPair.Value, ToPair.Value, MEFRepository._strWebSite);
                    var output = new StringBuilder(source.Length * 2);
                    for (int i = 0, next = 0; i < fragments.Count; i++)
                    {
                        string text = next < toTranslate.Length && toTranslate[next] == i ? FromMarkup(results[next++]) : logo;
                        output.Append(fragments[i][0]).Append(manipulation.PostTranslation(text)).Append("\r\n");
                    }
                    translated = output.ToString();
                    if (_ckbCalcAccuracy.Checked)
                    {
                        // each fragment against its own back-translation, both in the form FromMarkup gives
                        sources = pre.Select(FromMarkup).ToArray();
                        backs = provider.TranslateArray(results, ToPair.Key, FromPair.Key).Select(FromMarkup).ToArray();
                    }
                }
                else
                {
                    translated = ApplyCorrections(provider.Translate(source, FromPair.Key, ToPair.Key));
                    if (_ckbCalcAccuracy.Checked)
                    {
                        // each line against its own back-translation
                        sources = source.Split('\n');
                        backs = provider.Translate(translated, ToPair.Key, FromPair.Key).Split('\n');
                    }
                }
                _rtbTranslation.Text = translated;
                _lblAccuracy.Text = backs == null ? string.Empty : string.Format("Accuracy: {0}%", Accuracy(sources, backs));
                _lblStatus.Text = string.Format("Translated from {0} to {1}", FromPair.Value, ToPair.Value);
            }
            catch (Exception ex)
            {
                _lblStatus.Text = ex.Message;
                MessageBox.Show(this, ex.Message, "Can't translate", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
                _translating = false;
            }
        }

        /// <summary>
        /// Line breaks come back from the service as the &lt;br&gt; that PreTranslation put in.
        /// </summary>
        private static string FromMarkup(string text)
        {
            return Regex.Replace(text ?? string.Empty, @"<br\s*/?>", "\r\n", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 100 less the edit distance in percent of the longer text, added up over the pieces
        /// (fragments or lines) and their back-translations, e.g. 1 edit in 10 gives 90. The pieces
        /// are compared one by one, as Levensthein.LD is made for short texts.
        /// </summary>
        internal static int Accuracy(string[] source, string[] back)
        {
            int length = 0, distance = 0;
            for (int i = 0; i < Math.Max(source.Length, back.Length); i++)
            {
                string s = i < source.Length ? source[i].TrimEnd('\r') : string.Empty, b = i < back.Length ? back[i].TrimEnd('\r') : string.Empty;
                length += Math.Max(s.Length, b.Length);
                distance += Levensthein.LD(s, b);
            }
            return length == 0 ? 100 : (int)Math.Round(100.0 * (length - distance) / length);
        }

        /// <summary>
        /// Switches the keyboard to an installed input language for lang; when none fits and
        /// useDefault is set, to the default one.
        /// </summary>
        internal void ChangeInputLanguage(string lang, bool useDefault)
        {
            InputLanguage input = InputLanguage.InstalledInputLanguages.Cast<InputLanguage>()
                .FirstOrDefault(l => l.Culture.TwoLetterISOLanguageName == lang || l.Culture.Name == lang);
            if (input == null && useDefault)
            {
                input = InputLanguage.DefaultInputLanguage;
            }
            if (input != null)
            {
                InputLanguage.CurrentInputLanguage = input;
            }
        }

        #region IUIMisc
        /// <summary>
        /// Puts the other box's caret on the same line and column.
        /// </summary>
        public void SynchronizeText(int line, int col, int firstVisibleLine, int lastVisibleLine)
        {
            RichTextBox other = _rtbSource.Focused ? _rtbTranslation : _rtbSource;
            if (line >= other.Lines.Length)
            {
                return;
            }
            _synchronizing = true;
            try
            {
                other.SelectionStart = other.GetFirstCharIndexFromLine(line) + Math.Min(col, other.Lines[line].Length);
                other.SelectionLength = 0;
                other.ScrollToCaret();
            }
            finally
            {
                _synchronizing = false;
            }
        }

        public string ToLanguage
        {
            get { return _cbxTo.SelectedItem == null ? string.Empty : ToPair.Value; }
        }

        public bool IsReady
        {
            get { return !_translating && !_synchronizing; }
        }
        #endregion
    }
}

/*
 * Reads a subtitle file whose lines have the form "{begin}{end}text", with integer times, into
 * header/text pairs for translation and brands it with an imported site string. GetAllTextFromFile
 * reads with byte-order-mark detection and falls back to the encoding from
 * EncodingEx.GetFileEncoding when the first read yields no fragments or U+FFFD. It splits through
 * GetSplitedText and FragmentFromMatch, lets AddFLTTitle add an opening and a closing site line
 * unless the first text already contains the site string, and joins the pairs back into one text.
 * PreTranslation and PostTranslation map line breaks and the '|' character to and from "<br>"
 * markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.ComponentModel.Composition;

using CommonUtils;

namespace SubTitleConvertors
{
    /// <summary>
    /// Exported through MEF as an ITextImport; the metadata attached below includes the *.sub
    /// extension.
    /// </summary>
    [Export(typeof(ITextImport))]
    [ExportMetadata("IconName", "internet.ico")]
    [ExportMetadata("ContextMenuText", "&Translate Subtitle")]
    [ExportMetadata("FileExtension", "*.sub")]
    [ExportMetadata("SpecialFormat", true)]
    [ExportMetadata("Description", "Sub text subtitle files")]
    public class SubFileReader : ITextImport, ITextManipulation
    {
        /// <summary>
        /// One fragment per line: two brace-wrapped integers, then text up to the next '{' or line
        /// end; the line ends are consumed but kept out of Text.
        /// </summary>
        readonly Regex _fragmentsRegex = new Regex(@"[ \t]*\{[ \t]*(?<Begin>(?:[0-9]+))[ \t]*\}[ \t]*[ \t]*\{[ \t]*(?<End>(?:[0-9]+))[ \t]*\}[ \t]*(?<Text>(?:[^\{\r\n]+))[\r\n]*",
                                   RegexOptions.Multiline | RegexOptions.Compiled);

        Regex _zeroTitle = new Regex(@"^[ \t]*[0]+[ \t]*\r\n[ \t]*([0-9]{2}[\:]){2}[0-9]{2}[,][0-9]{3}[ \t]*-->[ \t]*([0-9]{2}[\:]){2}[0-9]{2}[,][0-9]{3}[ \t]*\r\n",
    RegexOptions.Compiled);

        /// <summary>
        /// The same braces as _fragmentsRegex without the text, used by AddFLTTitle to read times
        /// back out of a rebuilt header such as "{120}{480}".
        /// </summary>
        Regex _times = new Regex(@"[ \t]*\{[ \t]*(?<Begin>(?:[0-9]+))[ \t]*\}[ \t]*[ \t]*\{[ \t]*(?<End>(?:[0-9]+))[ \t]*\}[ \t]*",
RegexOptions.Multiline | RegexOptions.Compiled);


        /// <summary>
        /// MEF import of "WebSite", the text looked for in the first fragment and written into the
        /// added lines.
        /// </summary>
        [Import("WebSite")]
        public string _strWebSite;
        [Import("SubLogoFormat")]
        public string _LogoFormat;

        /// <summary>
        /// Follows the SRT reader's flow but neither removes zero-index fragments nor renumbers;
        /// failures after the argument checks come back as an Exception naming the file.
        /// </summary>
        public string GetAllTextFromFile(ref string fileName, out Encoding encoding)
        {
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentException(null, "fileName");
            if (!File.Exists(fileName)) throw new ArgumentException("File '" + fileName + "' is not found");

            string str = string.Empty;

            try
            {
                ProgressEventArgs p = new ProgressEventArgs();
                p.Description = "Opening sub file";
                p.Progress = 0;

                if (ProgressChanged != null && ProgressChanged.GetInvocationList().Length > 0)
                {
                    ProgressChanged(this, p);
                }

                Encoding enc = EncodingEx.GetFileEncoding(fileName, null);

                string sText;
                using (StreamReader file = new StreamReader(fileName, true))
                {
                    sText = file.ReadToEnd();
                    encoding = file.CurrentEncoding;
                }

                sText = StringRegEx.FixEoL(sText);

                List<string[]> lst = ((ITextManipulation)this).GetSplitedText(sText) as List<string[]>;

                if ((lst.Count <= 0 || sText.IndexOf('\uFFFD') >= 0) && (enc != encoding))
                {
                    using (StreamReader file = new StreamReader(fileName, enc))
                    {
                        sText = file.ReadToEnd();
                        encoding = file.CurrentEncoding;
                    }

                    sText = StringRegEx.FixEoL(sText);
                }

                // Only a StringBuilder capacity hint, taken before the second split and adjusted
                // for the title lines.
                int lenght = sText.Length;


                lst = ((ITextManipulation)this).GetSplitedText(sText) as List<string[]>;

                // Site string absent: AddFLTTitle adds the lines; found after position 0: the
                // first text is replaced by the site string alone; found at position 0: unchanged.
                // An empty list throws at lst[0] and is wrapped by the catch.
                if (lst[0][1].IndexOf(_strWebSite, StringComparison.InvariantCultureIgnoreCase) == -1)
                    lenght += AddFLTTitle(lst); //Add Title
                else
                {
                    if (lst[0][1].IndexOf(_strWebSite, StringComparison.InvariantCultureIgnoreCase) > 0)
                    {
                        lst[0][1] = _strWebSite + "\r\n";
                        lenght += _strWebSite.Length + 1;
                    }
                }

                StringBuilder sb = new StringBuilder(lenght + 10);
                lst.ForEach(sub =>
                {
                    sb.Append(sub[0]);
                    sb.Append(sub[1]);
                });

                sText = sb.ToString();

                return sText;
            }
            catch (Exception ex)
            {
                throw (new Exception("Error during text extraction from Text-file: " + fileName + Environment.NewLine + ex.Message));
            }
        }

        /// <summary>
        /// Returns the added length as a capacity hint, or 0 if a time does not parse;
        /// Convert.ToInt32 throws on the empty group of a failed match, and an opening line
        /// inserted before that failure stays.
        /// </summary>
        private int AddFLTTitle(List<string[]> lst)
        {
            try
            {
                Match _makeMatch = _times.Match(lst[0][0]);
                int begin = System.Convert.ToInt32(_makeMatch.Groups["Begin"].ToString());

                string[] tt = new string[2];
                // The opening line lies within the gap before the first subtitle, using integer
                // division: begin 600 gives {120}{480}, begin 900 gives {300}{600}.
                if (begin < 750)
                    tt[0] = string.Format("{2}{0}{3}{2}{1}{3}", begin / 5, (begin / 5) * 4, '{', '}');
                else
                    tt[0] = string.Format("{2}{0}{3}{2}{1}{3}", begin / 3, (begin / 3) * 2, '{', '}');

                tt[1] = _strWebSite + "\r\n";
                lst.Insert(0, tt);

                _makeMatch = _times.Match(lst[lst.Count - 1][0]);
                int end = System.Convert.ToInt32(_makeMatch.Groups["End"].ToString());
                string[] et = new string[2];
                et[1] = "www." + _strWebSite + "\r\n";
                // The closing line spans end+100 to end+1100, so end 5000 gives {5100}{6100}.
                et[0] = string.Format("{2}{0}{3}{2}{1}{3}", end + 100, end + 1100, '{', '}');
                lst.Add(et);

                return tt[0].Length + tt[1].Length + et[0].Length + et[1].Length;

            }
            catch (Exception)
            {
                return 0;
            }
        }

        public event EventHandler ProgressChanged;

        private bool ShowProgress(string desc, int progress)
        {
            ProgressEventArgs p = new ProgressEventArgs();
            p.Description = desc;
            p.Progress = progress;

            if (ProgressChanged != null && ProgressChanged.GetInvocationList().Length > 0)
            {
                ProgressChanged(this, p);

                return true;
            }

            return false;
        }

        /// <summary>
        /// The header becomes "{Begin}{End}" with spacing dropped; the text gets a CRLF because
        /// _fragmentsRegex leaves line ends out of Text, so joined pairs give one subtitle per
        /// line.
        /// </summary>
        private static string[] FragmentFromMatch(Match match)
        {
            var retVal =
                new[]
                    {
                        string.Format("{2}{0}{3}{2}{1}{3}", match.Groups["Begin"], match.Groups["End"], '{', '}'),
                        match.Groups["Text"].ToString()
                    };
            if (!retVal[1].EndsWith("\r\n")) retVal[1] += "\r\n";

            return retVal;
        }

        #region ITextManipulation Members

        /// <summary>
        /// A CRLF between fragments becomes "&lt;br&gt;&lt;br&gt;" and a '|' inside a line becomes
        /// "&lt;br&gt;".
        /// </summary>
        string ITextManipulation.PreTranslation(string frg)
        {
            return frg.Replace("\r\n", "<br><br>").Replace("|", "<br>");
        }

        string ITextManipulation.PostTranslation(string frg)
        {
            // Line breaks in a translated fragment are turned back into '|' so the fragment stays
            // on one line.
            return frg.Replace("\r\n", "|");
        }

        /// <summary>
        /// One pair per regex match, with a progress event every 200 matches (match 200 of 1000
        /// reports 20); any exception yields null, which makes GetAllTextFromFile fail on
        /// lst.Count.
        /// </summary>
        IList<string[]> ITextManipulation.GetSplitedText(string text)
        {
            string str = string.Empty;

            try
            {
                ShowProgress("Opening sub file", 0);

                var matches = _fragmentsRegex.Matches(text);

                List<string[]> lst = matches.OfType<Match>().Select((match, i) =>
                    {
                        if (i != 0) if ((i % 200) == 0) ShowProgress("...", i * 100 / matches.Count);
                        return FragmentFromMatch(match);
                    }).ToList();

                ShowProgress("Sub file Opened", 100);

                return lst;
            }
            catch (Exception)
            {
                return null;
            }

        }

        string ITextManipulation.LogoFormat
        {
            get { return _LogoFormat; }
        }

        #endregion
    }
}

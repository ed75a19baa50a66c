/*
 * Reads an SRT subtitle file into text for translation and brands it with an imported site string.
 * GetAllTextFromFile reads the file with byte-order-mark detection and retries with the encoding
 * from EncodingEx.GetFileEncoding when the first read yields no fragments or U+FFFD. It then
 * splits the text through GetSplitedText into header/text pairs built by FragmentFromMatch and
 * drops leading index-zero fragments. Unless the first fragment already contains the site string,
 * AddFLTTitle adds an opening and a closing site fragment, after which the pairs are joined and
 * the indexes shifted when an index-zero title leads. ProgressChanged is raised while reading and
 * splitting, and PreTranslation and PostTranslation convert line ends around each translated
 * fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.ComponentModel.Composition;

using CommonUtils;
using System.Globalization;

namespace SubTitleConvertors
{
    /// <summary>
    /// Exported through MEF as an ITextImport; the metadata pairs below, including the *.srt
    /// extension, are attached to that export.
    /// </summary>
    [Export(typeof(ITextImport))]
    [ExportMetadata("IconName", "internet.ico")]
    [ExportMetadata("ContextMenuText", "&Translate Subtitle")]
    [ExportMetadata("FileExtension", "*.srt")]
    [ExportMetadata("SpecialFormat", true)]
    [ExportMetadata("Description", "Srt subtitle files")]
    public class SrtFileReader: ITextImport, ITextManipulation
    {
        /// <summary>
        /// Captures the Begin and End times from a header's time line such as "00:00:28,427 --&gt;
        /// 00:00:30,428" followed by CRLF; AddFLTTitle applies it to headers rebuilt by
        /// FragmentFromMatch, which end in CRLF.
        /// </summary>
        readonly Regex _getTimes = new Regex(@"(?<Begin>(?:[0-9]{2}[\:]){2}[0-9]{2}[,][0-9]{3})[ \t]*-->[ \t]*(?<End>(?:[0-9]{2}[\:]){2}[0-9]{2}[,][0-9]{3})[ \t]*\r\n",
                                RegexOptions.Compiled);

        //  4
        //  00:00:28,427 --> 00:00:30,428
        //  - 
        //  - а лорды? - нахальные и жадные.
        //                                <- а затем пустая строка, отделяющая фрагменты друг от друга
        readonly Regex _fragmentsRegex = new Regex(@"[ \t]*(?<Index>[0-9]+)[ \t]*\r\n" +
                    @"(?<Begin>(?:[0-9]{2}[\:]){2}[0-9]{2}[,][0-9]{3})[ \t]*-->[ \t]*(?<End>(?:[0-9]{2}[\:]){2}[0-9]{2}[,][0-9]{3})[ \t]*\r\n(?<Text>(.+\r\n)+)(\r\n)*",
                       RegexOptions.Multiline | RegexOptions.Compiled);

        readonly Regex _fragmentsRegex2 = new Regex(@"[ \t]*(?<Index>\d+)[ \t]*\r\n" +
                    @"(?<Begin>(?:\d{2}[\:]){2}\d{2}[,]\d{3})[ \t]*-->[ \t]*(?<End>(?:\d{2}[\:]){2}\d{2}[,]\d{3})[ \t]*\r\n" +
                    @"(?<Text0>(?:.+\r\n))(?<Text1>(?:.+(?:\r\n|$))|\r\n|$)" +
                    @"(?=(?:\r\n)*\d+\r\n(?:\d{2}[\:]){2}\d{2}[,]\d{3}|(?:\r\n)*$)",
                       RegexOptions.Multiline | RegexOptions.Compiled);

        /// <summary>
        /// Matches a header whose index is one or more zeros at the very start of the string (no
        /// Multiline), e.g. "0\r\n00:00:01,000 --&gt; 00:00:02,000\r\n"; GetAllTextFromFile removes
        /// such leading fragments before adding its own title.
        /// </summary>
        Regex _zeroTitle = new Regex(@"^[ \t]*[0]+[ \t]*\r\n[ \t]*([0-9]{2}[\:]){2}[0-9]{2}[,][0-9]{3}[ \t]*-->[ \t]*([0-9]{2}[\:]){2}[0-9]{2}[,][0-9]{3}[ \t]*\r\n",
    RegexOptions.Compiled);

        /// <summary>
        /// Locates the time line anywhere in a header so AddFLTTitle can cut it out before handing
        /// it to _getTimes for the named groups.
        /// </summary>
        Regex _times = new Regex(@"[ \t]*([0-9]{2}[\:]){2}[0-9]{2}[,][0-9]{3}[ \t]*-->[ \t]*([0-9]{2}[\:]){2}[0-9]{2}[,][0-9]{3}[ \t]*\r\n",
RegexOptions.Multiline | RegexOptions.Compiled);


        /// <summary>
        /// Filled by MEF from the export named "WebSite"; it is searched for in the first fragment
        /// and written into the added opening and closing fragments.
        /// </summary>
        [Import("WebSite")]
        public string _strWebSite;
        /// <summary>
        /// Filled by MEF from the "SrtLogoFormat" export and returned unchanged by
        /// ITextManipulation.LogoFormat.
        /// </summary>
        [Import("SrtLogoFormat")]
        public string _LogoFormat;

        /// <summary>
        /// fileName is passed by ref but not reassigned here; encoding receives the encoding of
        /// whichever read produced the returned text. Any failure after the argument checks is
        /// rethrown as a plain Exception carrying the file name and the inner message.
        /// </summary>
        public string GetAllTextFromFile(ref string fileName, out Encoding encoding)
        {
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentException(null, "fileName");
            if (!File.Exists(fileName)) throw new ArgumentException("File '" + fileName + "' is not found");

            string str = string.Empty;

            try
            {
                ProgressEventArgs p = new ProgressEventArgs();
                p.Description = "Opening Srt file";
                p.Progress = 0;

                if (ProgressChanged != null && ProgressChanged.GetInvocationList().Length > 0)
                {
                    ProgressChanged(this, p);
                }

                Encoding enc = EncodingEx.GetFileEncoding(fileName, null);

                string sText;
                // The first read trusts the byte order mark, else UTF-8; the detected encoding is
                // used when this read yields no fragments or bytes that are not UTF-8 (U+FFFD).
                using (StreamReader file = new StreamReader(fileName, true))
                {
                    sText = file.ReadToEnd();
                    encoding = file.CurrentEncoding;
                }

                // The fragment pattern only accepts CRLF line ends, so the text goes through
                // StringRegEx.FixEoL before each split.
                sText = StringRegEx.FixEoL(sText);

                List<string[]> lst = ((ITextManipulation)this).GetSplitedText(sText) as List<string[]>;

                // The reread happens only when the detected encoding differs from the one the
                // first read ended with; a null list from a failed split throws here and reaches
                // the catch below.
                if ((lst.Count <= 0 || sText.IndexOf('\uFFFD') >= 0) && (enc != encoding))
                {
                    using (StreamReader file = new StreamReader(fileName, enc))
                    {
                        sText = file.ReadToEnd();
                        encoding = file.CurrentEncoding;
                    }

                    sText = StringRegEx.FixEoL(sText);
                }


                // Splits again so the list matches whichever text was kept; when the first read
                // was kept this repeats the same work.
                lst = ((ITextManipulation)this).GetSplitedText(sText) as List<string[]>;

                // lenght only sizes the StringBuilder below, so it is adjusted for each removal
                // and addition but need not be exact.
                int lenght = sText.Length;

                // Strips every leading fragment whose index is all zeros; if the list becomes
                // empty, lst[0] throws and the failure is wrapped by the catch.
                while (_zeroTitle.IsMatch(lst[0][0]))
                {
                    lenght -= lst[0][0].Length + lst[0][1].Length;
                    lst.RemoveAt(0);
                }


                // Three cases on the first fragment's text: site string absent adds opening and
                // closing fragments; found after position 0 replaces the text with the site string
                // and a blank line; found at position 0 leaves it as it is.
                if (lst[0][1].IndexOf(_strWebSite, StringComparison.InvariantCultureIgnoreCase) == -1)
                    lenght += AddFLTTitle(lst); //Add Title
                else
                {
                    if (lst[0][1].IndexOf(_strWebSite, StringComparison.InvariantCultureIgnoreCase) > 0)
                    {
                        lst[0][1] = _strWebSite + "\r\n\r\n";
                        lenght += _strWebSite.Length + 2;
                    }
                }

                StringBuilder sb = new StringBuilder(lenght + 10);
                lst.ForEach(sub =>
                {
                    sb.Append(sub[0]);
                    sb.Append(sub[1]);
                });

                sText = sb.ToString();
                sb.Clear();

                // True only when the first header's index is a single 0, as in the header
                // AddFLTTitle inserts; the indexes are then shifted up by one so numbering starts
                // at 1.
                Match _makeMatch = Regex.Match(lst[0][0], @"^[ \t]*[0]{1}[ \t]*\r\n",
                                                    RegexOptions.Multiline);
                bool first0 = _makeMatch.Success;

                if (first0)
                {
                    // Each index line at a line start or after a blank line goes through
                    // MatchEval. With original fragments 1..n, the inserted title 0 becomes 1,
                    // fragment 1 becomes 2, and the closing fragment, numbered n+1 by AddFLTTitle,
                    // becomes n+2.
                    sText = Regex.Replace(sText, @"((^[ \t]*[0-9]+[ \t]*\r\n)|(\r\n\r\n[ \t]*[0-9]+[ \t]*\r\n))",
                        new MatchEvaluator(MatchEval));
                }

                return sText;
            }
            catch (Exception ex)
            {
                throw (new Exception("Error during text extraction from Text-file: " + fileName + Environment.NewLine + ex.Message));
            }
        }

        /// <summary>
        /// Swaps the comma for a period and prefixes a zero day count, so "00:00:28,427" becomes
        /// "0.00:00:28.427" and parses under en-US rules to 28.427 seconds.
        /// </summary>
        static TimeSpan TimeSpanFromString(string strTime)
        {
            string ms = strTime.Replace(',', '.');

            IFormatProvider provider = new CultureInfo("en-US", false);

            return TimeSpan.Parse(string.Format("0.{0}", ms), provider);
        }

        /// <summary>
        /// Writes the inverse "HH:MM:SS,mmm" form; the Days part is not printed, so 25 hours comes
        /// out as "01:00:00,000".
        /// </summary>
        static string StringFromTimeSpan(TimeSpan time)
        {
            return string.Format("{0:00}:{1:00}:{2:00},{3:000}", time.Hours, time.Minutes, time.Seconds, time.Milliseconds);
        }

        /// <summary>
        /// Inserts an opening fragment with index 0 and the site text before the first fragment and
        /// appends a closing fragment after the last, returning their combined length as a capacity
        /// hint. Returns 100 without inserting when the first header has no time line, since a
        /// failed match yields an empty substring, and 0 when any step throws, in which case an
        /// opening fragment already inserted stays.
        /// </summary>
        private int AddFLTTitle(List<string[]> lst)
        {
            try
            {
                Match _makeMatch = _times.Match(lst[0][0]);

                string begin = lst[0][0].Substring(_makeMatch.Index, _makeMatch.Length);

                _makeMatch = _times.Match(lst[lst.Count - 1][0]);

                string end = lst[lst.Count - 1][0].Substring(_makeMatch.Index, _makeMatch.Length);

                if (!string.IsNullOrEmpty(begin))
                {
                    string[] tt = new string[2];
                    Match m = _getTimes.Match(begin);

                    TimeSpan btime, etime;

                    TimeSpan tspan = TimeSpanFromString(m.Groups["Begin"].ToString());

                    // The opening fragment lies inside the gap before the first subtitle: under 30
                    // s it spans one fifth to four fifths of the gap, otherwise one third to two
                    // thirds. Example: begin 00:00:28,427 gives 00:00:05,685-->00:00:22,741.
                    if (tspan.TotalSeconds < 30)
                    {
                        btime = TimeSpan.FromTicks(tspan.Ticks / 5);
                        etime = TimeSpan.FromTicks((tspan.Ticks / 5) * 4);
                        tt[0] = string.Format("0\r\n{0}-->{1}\r\n", StringFromTimeSpan(btime), StringFromTimeSpan(etime));
                    }
                    else
                    {
                        btime = TimeSpan.FromTicks(tspan.Ticks / 3);
                        etime = TimeSpan.FromTicks((tspan.Ticks / 3) * 2);
                        tt[0] = string.Format("0\r\n{0}-->{1}\r\n", StringFromTimeSpan(btime), StringFromTimeSpan(etime));
                    }

                    tt[1] = _strWebSite + "\r\n\r\n";
                    lst.Insert(0, tt);

                    m = _getTimes.Match(end);
                    tspan = TimeSpanFromString(m.Groups["End"].ToString());
                    string[] et = new string[2];
                    et[1] = "www." + tt[1];
                    et[0] = string.Format("{0}\r\n{1}-->{2}\r\n", lst.Count, 
                        StringFromTimeSpan(tspan.Add(new TimeSpan(0,0,2))), 
                        StringFromTimeSpan(tspan.Add(new TimeSpan(0,0,12))));
                    lst.Add(et);

                    return tt[0].Length + tt[1].Length + et[0].Length + et[1].Length;
                }
            }
            catch (Exception)
            {
                return 0;
            }

            return 100;
        }

        public event EventHandler ProgressChanged;

        /// <summary>
        /// Adds one to an index line matched in GetAllTextFromFile, keeping a leading blank line
        /// when the match had one: "\r\n\r\n5\r\n" becomes "\r\n\r\n6\r\n". If the digits do not
        /// parse, for instance because they overflow int, the match is returned unchanged.
        /// </summary>
        static string MatchEval(Match m)
        {
            string s = m.ToString();
            try
            {
                if (s.StartsWith("\r\n\r\n"))
                {
                    string ss = s.Trim();
                    int i = int.Parse(ss);
                    i++;
                    return String.Format("\r\n\r\n{0}\r\n", i);
                }
                else
                {
                    string ss = s.Trim();
                    int i = int.Parse(ss);
                    i++;
                    return String.Format("{0}\r\n", i);
                }
            }
            catch { return s; }
        }

        /// <summary>
        /// Raises ProgressChanged when a handler is attached and reports whether it did.
        /// </summary>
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
        /// Rebuilds the header as "Index\r\nBegin--&gt;End\r\n", dropping the spacing around the
        /// arrow, and closes the text, whose lines each end in CRLF, with one more CRLF as the
        /// blank separator that renumbering in GetAllTextFromFile looks for.
        /// </summary>
        private static string[] FragmentFromMatch(Match match)
        {
            return new[] {
                string.Format("{0}\r\n{1}-->{2}\r\n", match.Groups["Index"], match.Groups["Begin"], match.Groups["End"]),
                match.Groups["Text"].Value + "\r\n"
            };
        }

        static string[] FragmentFromMatch2(Match match)
        {
            string[] retVal = null;

            StringBuilder _stb = new StringBuilder(200);

            try
            {
                if (match.Groups["Index"].Captures.Count == 0)
                    return null;

                retVal = new string[2];

                retVal[0] = string.Format("{0}\r\n{1}-->{2}\r\n",
                                match.Groups["Index"].Value,
                                match.Groups["Begin"].Value,
                                match.Groups["End"]);

                string s = null;

                if (match.Groups["Text0"].Captures.Count > 0)
                {
                    s = match.Groups["Text0"].Captures[0].Value;

                    if (!string.IsNullOrEmpty(s))
                    {
                        _stb.Append(s);
                    }
                }

                if (match.Groups["Text1"].Captures.Count > 0)
                {
                    s = match.Groups["Text1"].Captures[0].Value;

                    s = s.TrimEnd('\r', '\n');

                    if (!string.IsNullOrEmpty(s))
                    {
                        _stb.Append(s);
                    }

                    _stb.Append("\r\n");
                }

                _stb.Append("\r\n");

                retVal[1] = _stb.ToString();
            }
            catch (Exception)
            {
            }
            finally
            {
                _stb.Clear();
            }

            return retVal;
        }

        #region ITextManipulation Members

        /// <summary>
        /// Each line break inside a fragment becomes "&lt;br&gt;" before translation.
        /// </summary>
        string ITextManipulation.PreTranslation(string frg)
        {
            return frg.Replace("\r\n", "<br>");
        }

        /// <summary>
        /// Restores the CRLF that ends a fragment's last line.
        /// </summary>
        string ITextManipulation.PostTranslation(string frg)
        {
            return frg + "\r\n";
        }

        /// <summary>
        /// Each regex match becomes one header/text pair, with a progress event every 200 matches
        /// reporting a percentage such as 20 for match 200 of 1000. Any exception yields null
        /// instead of a list.
        /// </summary>
        IList<string[]> ITextManipulation.GetSplitedText(string text)
        {
            string str = string.Empty;

            try
            {
                ShowProgress("Opening srt file", 0);

                // A fragment matches only when its index, time line and every text line end in
                // CRLF and there is at least one non-empty text line; trailing blank lines are
                // consumed with the fragment.
                MatchCollection mc = _fragmentsRegex.Matches(text);

                List<string[]> lst = mc.OfType<Match>().Select((match, i) =>
                {
                    if (i != 0) if ((i % 200) == 0) ShowProgress("...", i * 100 / mc.Count);
                    return FragmentFromMatch(match);
                }).Where(sub => (sub != null)).ToList();

                ShowProgress("Srt file Opened", 100);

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

/*
 * Finds and downloads subtitles for one movie file or a folder of movies through an XML-RPC
 * subtitle service, run as a BackgroundWorker job. Main_old reads the command-line switches and
 * the input and language pair, then calls FindSubtitles. FindSubtitles collects the movie files
 * and hashes each one. It builds per-language search entries in batches, logs in, searches batch
 * by batch, downloads every match, can move the movie, and saves the subtitle. Status and errors
 * both go through worker.ReportProgress, with CRITICAL as the percent value that marks an error.
 * The static language map, preferred formats and movieFormats are shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.IO;
using System.Linq;
using System.Web;


using System.Collections;
using System.Security.Cryptography;
using CookComputing.XmlRpc;
using System.Runtime.Serialization.Json;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.ComponentModel.Composition;
using System.ComponentModel;

namespace SubtitleClient
{
    public static partial class Client
    {
        /// <summary>
        /// Used as the percentProgress argument of ReportProgress to flag an error message rather
        /// than a real percentage; 0 marks ordinary status and 1 is used for the no-movies case.
        /// </summary>
        private const int CRITICAL = 2;

        private static string source = WebLanguageUtils.Settings.Default.wwwsearchicsourcetitle;

        private static int progress = 0;

        /// <summary>
        /// Extensions without the dot, each turned into a "*.ext" filter by the folder scan;
        /// nothing here assigns it, so a folder input needs it set before FindSubtitles runs.
        /// </summary>
        public static string[] movieFormats;
        /// <summary>
        /// Split once from a comma-separated setting and handed to every MovieFile when it looks
        /// for an existing subtitle.
        /// </summary>
        private static readonly List<string> _preferredFormats = new List<String>(WebLanguageUtils.Settings.Default.prefMovieFormats.Split(','));

        private static string myUserAgent = WebLanguageUtils.Settings.Default._useragent;
        private static string LONGMOVIENAME = WebLanguageUtils.Settings.Default.longmoviename;
        /// <summary>
        /// Loaded once on first use of the class; both code converters and MovieFile.getOldSubtitle
        /// search this same list.
        /// </summary>
        public static readonly List<langMap> theLangMap = SubtitleUtils.LoadLanguageMap();

        /// <summary>
        /// Turns a comma-separated code list into the map's two-letter codes, joined by commas;
        /// codes with no map entry drop out, and empty input gives an empty string.
        /// </summary>
        private static string ToTwoLetterCodes(string input)
        {
            char[] langDelimiterCharacters = new Char[] { ',' };
            string two = string.Empty;
            foreach (string langCode in input.Split(langDelimiterCharacters))
            {
                foreach (langMap lang in theLangMap)
                {
                    // Contains is a substring test on both sides, so any map entry whose
                    // two-letter code contains the input code matches, and the check on the output
                    // string keeps a code from being added twice. An empty code matches none.
                    if (langCode.Length > 0 && lang.twoLetter.Contains(langCode) && !two.Contains(lang.twoLetter))
                    {
                        two += ',' + lang.twoLetter;
                    }
                }
            }
            // Every append adds a leading comma, so only the first character is cut; with no match
            // the string stays empty.
            if (two != String.Empty)
            {
                two = two.Substring(1);
            }
            return two;
        }

        /// <summary>
        /// Matches on the two-letter column like ToTwoLetterCodes but emits the three-letter code,
        /// e.g. "en,sv" becomes "eng,swe" if the map pairs them so; the duplicate check is a
        /// substring test on the growing output.
        /// </summary>
        private static string ToThreeLetterCodes(string input)
        {
            char[] langDelimiterCharacters = new Char[] { ',' };
            string three = string.Empty;
            foreach (string langCode in input.Split(langDelimiterCharacters))
            {
                foreach (langMap lang in theLangMap)
                {
                    if (langCode.Length > 0 && lang.twoLetter.Contains(langCode) && !three.Contains(lang.threeLetter))
                    {
                        three += ',' + lang.threeLetter;
                    }
                }
            }
            if (three != String.Empty)
            {
                three = three.Substring(1);
            }
            return three;
        }

        /// <summary>
        /// Sets e.Result to the number of subtitles saved, or throws after reporting when no movie
        /// was hashed or the search found nothing; the finally block always logs out of a session
        /// that was opened.
        /// </summary>
        private static void FindSubtitles(
            string input, string destination, string preselect, bool forceOverwrite, bool removeSource,
            bool replaceOldSubtitles, bool exactFileNamesOnly, bool newFolder, bool includeSubFolder, bool createSubFolder, bool onlyReplaceOld,
            BackgroundWorker worker, DoWorkEventArgs e)
        {
            List<MovieFile> movieFiles = new List<MovieFile>();
            // Declared outside the try so the finally block can log out with them.
            IOSDb proxy = null;
            string token = null;
            try
            {
                // Kolla om input är en fil eller en mapp...
                worker.ReportProgress(0, string.Format(Text(1), string.Empty));
                if (File.Exists(input))
                {
                    // For a single file an empty destination defaults to the file's own folder.
                    if (destination == String.Empty)
                        destination = Path.GetDirectoryName(input);

                    MovieFile file = new MovieFile();
                    file.filename = input;
                    file.getOldSubtitle(_preferredFormats, theLangMap, preselect);
                    movieFiles.Add(file);
                }

                else if (Directory.Exists(input))
                {
                    // Use the input folder as destination if none was specified
                    if (destination == String.Empty)
                        destination = input;

                    // Add all selected movies to the movieFiles list

                    foreach (string format in movieFormats)
                    {
                        string filter = "*." + format;
                        // Check if search in subfolders or not
                        SearchOption recurse = SearchOption.TopDirectoryOnly;
                        if (includeSubFolder)
                            recurse = SearchOption.AllDirectories;

                        // Each format is scanned separately, so movieFiles is ordered by format
                        // first.
                        string[] filelist = SubtitleUtils.GetFileList(input, filter, recurse);
                        foreach (string file2 in filelist)
                        {
                            MovieFile file = new MovieFile();
                            file.filename = file2;
                            file.getOldSubtitle(_preferredFormats, theLangMap, preselect);

                            // Check if we should add this file (when replacing, only add it if no old subtitle exists)
                            if (replaceOldSubtitles && file.oldSubtitle == string.Empty || !replaceOldSubtitles)
                                movieFiles.Add(file);
                        }
                    }
                    worker.ReportProgress(0, string.Format(Text(9) + movieFiles.Count + Text(10), string.Empty));
                }
                else
                    throw new Exception(string.Format(Text(13), input));




                ////////////////////////////////////////////////////////////
                //
                //  from this ponit, movies is all set and we should calculate the hashes
                //

                worker.ReportProgress(0, string.Format(Text(11), string.Empty));

                // When no code matched, the empty string splits into one empty element, so each
                // movie still gets one search entry with an empty language id.
                string[] sprLangPref = ToThreeLetterCodes(preselect).Split(',');

                int hashedOK = 0;
                List<List<lMovieInfo>> listlistCommands = new List<List<lMovieInfo>>();
                foreach (MovieFile movieFile in movieFiles)
                {
                    List<lMovieInfo> listCommands = new List<lMovieInfo>();

                    // Repeats the folder-scan filter so a single input file with an old subtitle
                    // is also skipped when replacing; && binds tighter than ||.
                    if (replaceOldSubtitles && movieFile.oldSubtitle == string.Empty || !replaceOldSubtitles)
                    {
                        #region Calculate one hash for each chosen language

                        // The hash and size are computed once per movie and shared by all of that
                        // movie's language entries.
                        string hash = SubtitleUtils.HashToString(SubtitleUtils.ComputeHash(movieFile.filename));
                        string movieSize = new FileInfo(movieFile.filename).Length.ToString();
                        foreach (string language in sprLangPref)
                        {
                            try
                            {
                                // Caps a batch at 40 entries; since listCommands restarts for
                                // every movie, batches never mix movies, e.g. a movie with 45
                                // languages yields batches of 40 and 5.
                                if (listCommands.Count >= 40)
                                {
                                    listlistCommands.Add(listCommands);
                                    listCommands = new List<lMovieInfo>();
                                }

                                lMovieInfo oneLang = new lMovieInfo();
                                oneLang.sublanguageid = language;
                                // Stored on the MovieFile because it is the join key against each
                                // result's MovieHash below.
                                movieFile.hash = hash;
                                oneLang.moviehash = movieFile.hash;
                                oneLang.moviebytesize = movieSize;
                                listCommands.Add(oneLang);
                                hashedOK++;
                            }
                            catch (Exception ex)
                            {
                                worker.ReportProgress(CRITICAL, String.Format(Text(15) + "\r" + Text(12), ex.GetType().ToString(), ex.Message, ex.StackTrace, movieFile.filename));
                            }
                        }
                        #endregion
                    }
                    // Skipped movies and movies whose entries all failed add no batch.
                    if (listCommands.Count > 0)
                    {
                        listlistCommands.Add(listCommands);
                    }
                }

                // hashedOK counts language entries, not movies; zero goes to the outer catch,
                // which reports and rethrows.
                if (hashedOK == 0)
                    throw new ApplicationException(Text(18) + input);

                worker.ReportProgress(0, String.Format(Text(17), hashedOK));

                proxy = XmlRpcProxyGen.Create<IOSDb>();
                proxy.Url = WebLanguageUtils.Settings.Default.xmlRpcUrl;
                proxy.KeepAlive = false;
                if (movieFiles.Count == 0)
                {
                    worker.ReportProgress(1, String.Format(Text(2), string.Empty));
                }

                // Logs in with empty credentials and keeps the "token" value of the returned
                // Hashtable, which every later call and the logout need.
                token = ((Hashtable)(proxy.LogIn(string.Empty, string.Empty, "se", "OexamplesubU")))["token"].ToString();
                worker.ReportProgress(0, String.Format(Text(3), "***"));
                oDownloadSummaryList download = new oDownloadSummaryList();

                try
                {
                    RemoteOSDb remSearchMovieHash = new RemoteOSDb();
                    List<oSubInfo> listSubInfo = new List<oSubInfo>();
                    // One SearchSubtitles call per batch; a failing batch is reported and skipped
                    // while later batches still run, and the server seconds are summed.
                    foreach (List<lMovieInfo> oneList in listlistCommands)
                    {
                        try
                        {
                            oDownloadSummaryList sub = proxy.SearchSubtitles(token, oneList.ToArray());
                            if (sub.data != null)
                                listSubInfo.AddRange(sub.data);
                            download.seconds += sub.seconds;
                            worker.ReportProgress(0, string.Format(Text(7), sub.data == null ? 0 : sub.data.Length));
                        }
                        catch (Exception ex)
                        {
                            worker.ReportProgress(CRITICAL, String.Format(Text(4), ex.GetType().ToString(), ex.Message, ex.StackTrace));
                        }
                    }
                    // Set only when the loop finishes, so a failure before this leaves data null
                    // and the code below treats it as no results.
                    download.data = listSubInfo.ToArray();
                }
                catch (Exception exp)
                {
                    worker.ReportProgress(CRITICAL, string.Format(Text(5), exp.Message));
                }
                worker.ReportProgress(0, String.Format(Text(6), download.data == null ? 0 : download.data.Length));
                int count = 0;
                // GetLength(0) on this one-dimensional array is its length.
                if (download.data != null && download.data.GetLength(0) > 0)
                {
                    // Group join: each movie is paired with every result whose MovieHash equals
                    // its hash, and a movie with no match gets an empty group, so two files with
                    // identical content receive the same subtitles.
                    var grouping =
                        from f in movieFiles
                        join s in download.data on f.hash equals s.MovieHash into grp
                        select new { files = f, subtitles = grp };

                    #region
                    //A list with an element for each varient of subtitle that matches the selected languages
                    //
                    foreach (var pair in grouping)
                    {
                        //Group subtitles for one movie by language and then by format
                        var query = from f in pair.subtitles
                                    group f by f.ISO639.ToLower() into langGroup
                                    select langGroup.Select(x => x)
                                        .ToArray()
                                        .GroupBy(x => x.SubFormat.ToLower());


                        foreach (var queryByLang in query)
                        {
                            foreach (var queryByFormat in queryByLang)
                            {
                                // Counts attempts within one language-and-format group and is
                                // passed to saveSubtitle; three English srt results get 0, 1 and
                                // 2, and a failed download still uses up its number.
                                int formatScore = 0;

                                foreach (oSubInfo info in queryByFormat)
                                {
                                    try
                                    {
                                        // One call per subtitle file id, and only the first
                                        // returned entry is used.
                                        oDownloadDataList subData = proxy.DownloadSubtitles(token, new string[] { info.IDSubtitleFile });

                                        if (subData.data != null && subData.data.Length > 0)
                                        {
                                            oSubData downloadedSubtitle = subData.data[0];

                                            // subRes and subtitle are overwritten on each
                                            // download, so saveSubtitle always works on the latest
                                            // one.
                                            pair.files.subRes = info;
                                            pair.files.subtitle = SubtitleUtils.UnzipSubtitle(downloadedSubtitle.data);

                                            // Move the moviefile we downloaded this subtitle for...
                                            if (destination != input)
                                            {
                                                // The destination folder is created on demand the
                                                // first time a movie is moved.
                                                if (!Directory.Exists(destination))
                                                    Directory.CreateDirectory(destination);
                                                // No move happens when a file of that name already
                                                // sits in the destination; after a first move the
                                                // filename points there, so later downloads for the
                                                // same movie skip it, and a single file with the
                                                // default destination is already in place.
                                                if (!File.Exists(destination + "\\" + Path.GetFileName(pair.files.filename)))
                                                {
                                                    try
                                                    {
                                                        // filename and originalfilename change only after
                                                        // the move succeeds, so a failed move leaves the
                                                        // movie at its old path.
                                                        File.Move(pair.files.filename, destination + "\\" + Path.GetFileName(pair.files.filename));
                                                        pair.files.originalfilename = Path.GetFileName(pair.files.filename);
                                                        pair.files.filename = destination + "\\" + Path.GetFileName(pair.files.filename);

                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        worker.ReportProgress(CRITICAL, String.Format(Text(16) + "\r" + Text(12), ex.GetType().ToString(), ex.Message, ex.StackTrace, pair.files.filename));
                                                    }
                                                }
                                            }

                                            // Check if we should make a new folder for the movie
                                            if (newFolder)
                                                pair.files.newFolder(destination, LONGMOVIENAME);


                                            // Counts every downloaded subtitle handed to
                                            // saveSubtitle; the total becomes e.Result.
                                            count++;
                                            pair.files.saveSubtitle(forceOverwrite, removeSource, formatScore, exactFileNamesOnly);
                                            // Reports the static last-subtitle name held on
                                            // MovieFile after the save.
                                            worker.ReportProgress(0, String.Format(Text(23), MovieFile._lastSubtitleFileName));
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failed download is reported and the loop goes on with
                                        // the next result.
                                        worker.ReportProgress(CRITICAL, String.Format(Text(24), ex.GetType().ToString(), ex.Message, ex.StackTrace));
                                    }

                                    formatScore++;
                                }
                            }
                        }
                    }

                    #endregion
                    // Success path even when every download failed, in which case the result is 0.
                    e.Result = count;
                    return;

                }
                // Reached only when the search returned no subtitles at all.
                throw new ApplicationException(Text(8));
            }
            catch (Exception ex)
            {
                // Reports before rethrowing so the worker's completion sees the error; the finally
                // block still runs.
                worker.ReportProgress(CRITICAL, string.Format(Text(24), ex.GetType().ToString(), ex.Message, ex.StackTrace));

                throw;
            }

            finally
            {
                worker.ReportProgress(0, String.Format(Text(25), string.Empty));

                // Logs out only when login returned a token, since a failure before or during
                // login leaves it null.
                if (!string.IsNullOrEmpty(token) && proxy != null)
                {
                    proxy.LogOut(token);
                }
            }
        }


        /// <summary>
        /// Returns 2 when cancelled, 1 when fewer than two arguments were given, and 0 after the
        /// search; errors are reported and rethrown.
        /// </summary>
        public static int Main_old(string[] args, BackgroundWorker worker, DoWorkEventArgs e)
        {
            MovieFile._lastSubtitleFileName = string.Empty;
            // A console trace listener is added for this run and removed in finally, so repeated
            // runs do not stack listeners.
            TextWriterTraceListener textTraceListener = new TextWriterTraceListener(Console.Out);
            try
            {
                Trace.Listeners.Add(textTraceListener);


                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;
                    return 2;
                }
                else if (args.Length < 2)
                {
                    worker.ReportProgress(0, String.Format(Text(19), string.Empty));
                    // Blocks until a line is read from the console before returning the usage
                    // code.
                    Console.ReadLine();
                    return 1;
                }


                else
                {
                    var argll = new List<String>(args);
                    argll.ForEach((f) => f = f.ToLower());

                    // determine force overwrite
                    bool forceOverwrite = false;
                    bool removeSource = false;
                    bool replaceOld = false;
                    bool exactFileNamesOnly = false;
                    bool keepExisting = false;
                    bool newFolder = false;
                    bool includeSubFolder = false;
                    string destination = string.Empty;
                    string preselect = string.Empty;
                    string inputFile = string.Empty;

                    // Any "-d:" argument sets the destination, and the last one wins.
                    foreach (string arg in argll)
                    {
                        if (arg.StartsWith("-d:"))
                            destination = arg.Replace("-d:", string.Empty);
                    }

                    // Switches are read only with more than two arguments, because exactly two
                    // must both be positional; a "-d:" argument makes three, so switches are read
                    // then.
                    if (args.Length > 2)
                    {
                        forceOverwrite = argll.Contains("-f");
                        removeSource = argll.Contains("-x");
                        replaceOld = argll.Contains("-r");
                        newFolder = argll.Contains("-n");
                        includeSubFolder = argll.Contains("-sub");
                        exactFileNamesOnly = argll.Contains("-e");
                        // keepExisting is true whenever -r or -e was given.
                        keepExisting = replaceOld ? true : exactFileNamesOnly;
                    }
                    // Remove deletes only the first occurrence of each switch, so a repeated or
                    // unknown token stays in the list and can take one of the two positional slots
                    // checked below.
                    argll.Remove("-f");
                    argll.Remove("-x");
                    argll.Remove("-r");
                    argll.Remove("-e");
                    argll.Remove("-n");
                    argll.Remove("-sub");
                    argll.Remove("-d:" + destination);

                    // The first two arguments left after the switches may come in either order:
                    // whichever names an existing folder, or failing that an existing file, becomes
                    // the input and the other the language list. A folder is preferred over a file.
                    // If neither exists the input stays empty and the search throws its not-found
                    // error.
                    if (Directory.Exists(argll[1]))
                    {
                        inputFile = argll[1];
                        preselect = argll[0];
                    }
                    else if (Directory.Exists(argll[0]))
                    {
                        inputFile = argll[0];
                        preselect = argll[1];
                    }
                    else if (File.Exists(argll[1]))
                    {
                        inputFile = argll[1];
                        preselect = argll[0];
                    }
                    else if (File.Exists(argll[0]))
                    {
                        inputFile = argll[0];
                        preselect = argll[1];
                    }


                    // Checks for cancellation again before starting the long search.
                    if (worker.CancellationPending == true)
                    {
                        e.Cancel = true;
                        return 2;
                    }
                    else
                    {
                        // The language list goes in as two-letter codes, and FindSubtitles turns
                        // it into three-letter codes for the search.
                        FindSubtitles(
                            inputFile, destination, ToTwoLetterCodes(preselect), forceOverwrite,
                            removeSource, replaceOld, exactFileNamesOnly, newFolder, includeSubFolder, keepExisting, exactFileNamesOnly,
                            worker, e);

                        // Pushes buffered trace output to the console before returning.
                        Trace.Flush();

                        return 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Uses ErrorText rather than Text for this message, then rethrows to the worker.
                worker.ReportProgress(CRITICAL, string.Format(ErrorText(2), ex.GetType().ToString(), ex.Message, ex.StackTrace));

                throw;
            }
            finally
            {
                Trace.Listeners.Remove(textTraceListener);
            }

        }
    }
}

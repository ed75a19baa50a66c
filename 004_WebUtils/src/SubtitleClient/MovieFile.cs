using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SubtitleClient
{
    /// <summary>
    /// A movie the client looks for subtitles for, and the subtitle downloaded for it.
    /// </summary>
    public class MovieFile
    {
        /// <summary>
        /// The subtitle file saved last, in any movie.
        /// </summary>
        public static string _lastSubtitleFileName = string.Empty;

        public string filename;
        public string originalfilename;
        public string hash;
        /// <summary>
        /// A subtitle that was beside the movie before the download, or string.Empty.
        /// </summary>
        public string oldSubtitle = string.Empty;
        public oSubInfo subRes;
        public byte[] subtitle;

        private readonly List<string> _saved = new List<string>();

        private string BaseName
        {
            get { return Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename)); }
        }

        /// <summary>
        /// Looks beside the movie for a subtitle in a preferred format, named like the movie with
        /// or without one of the chosen languages: movie.srt, movie.en.srt, movie.eng.srt.
        /// </summary>
        public void getOldSubtitle(List<string> preferredFormats, List<langMap> languages, string preselect)
        {
            var chosen = preselect.Split(',');
            var tags = new List<string> { string.Empty };
            tags.AddRange(languages.Where(l => chosen.Contains(l.twoLetter)).SelectMany(l => new[] { "." + l.twoLetter, "." + l.threeLetter }));
            oldSubtitle = preferredFormats
                .SelectMany(format => tags.Select(tag => BaseName + tag + "." + format.Trim()))
                .FirstOrDefault(File.Exists) ?? string.Empty;
        }

        /// <summary>
        /// Moves the movie into a folder of its own under destination, named by the longMovieName
        /// format ({0} the movie's name, {1} the movie name the server gave).
        /// </summary>
        public void newFolder(string destination, string longMovieName)
        {
            string name = Path.GetFileNameWithoutExtension(filename);
            string folder = Path.Combine(destination, string.Format(longMovieName, name, subRes == null ? name : subRes.MovieName ?? name));
            if (string.Equals(Path.GetDirectoryName(filename), folder, StringComparison.Ordinal))
                return;
            Directory.CreateDirectory(folder);
            string target = Path.Combine(folder, Path.GetFileName(filename));
            File.Move(filename, target);
            filename = target;
        }

        /// <summary>
        /// Saves the subtitle beside the movie: the first one of a run as movie.format, the others
        /// with their language and their place in the format group, movie.es.srt or movie.es.1.srt;
        /// with languageInName every one with its language. An existing file is kept unless
        /// forceOverwrite; removeSource deletes the old subtitle.
        /// </summary>
        public void saveSubtitle(bool forceOverwrite, bool removeSource, int formatScore, bool languageInName)
        {
            string format = "." + subRes.SubFormat.ToLower();
            string name = BaseName + format;
            if (languageInName || _saved.Count > 0 || formatScore > 0 || (!forceOverwrite && File.Exists(name)))
                name = BaseName + "." + subRes.ISO639.ToLower() + (formatScore > 0 ? "." + formatScore : string.Empty) + format;
            if (!forceOverwrite && File.Exists(name))
                return;
            if (removeSource && oldSubtitle != string.Empty && File.Exists(oldSubtitle))
                File.Delete(oldSubtitle);
            File.WriteAllBytes(name, subtitle);
            _saved.Add(name);
            _lastSubtitleFileName = name;
        }
    }
}

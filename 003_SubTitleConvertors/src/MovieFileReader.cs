using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;

using CommonUtils;

namespace SubTitleConvertors
{
    /// <summary>
    /// The movie types. A movie's text is its subtitle's: the path is replaced by the subtitle
    /// beside the movie with the same base name (.srt before .sub), whose text the subtitle
    /// plug-in reads.
    /// </summary>
    [Export(typeof(ITextImport))]
    [ExportMetadata("IconName", "internet.ico")]
    [ExportMetadata("ContextMenuText", "&Get Subtitles")]
    [ExportMetadata("FileExtension", "*.avi;*.mkv")]
    [ExportMetadata("IsMovie", true)]
    [ExportMetadata("Description", "Movie files")]
    public class MovieFileReader : ITextImport
    {
        public string GetAllTextFromFile(ref string fileName, out Encoding encoding)
        {
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentException(null, "fileName");
            string movie = fileName;
            string pattern = new[] { "*.srt", "*.sub" }.FirstOrDefault(p => File.Exists(Path.ChangeExtension(movie, p.Substring(1))));
            if (pattern == null) throw new ArgumentException("No subtitle is found for '" + movie + "'");

            string subtitle = Path.ChangeExtension(movie, pattern.Substring(1));
            string text = MEFController.PlugInImportController[pattern].Value.GetAllTextFromFile(ref subtitle, out encoding);
            fileName = subtitle;
            return text;
        }

        public event EventHandler ProgressChanged;
    }
}

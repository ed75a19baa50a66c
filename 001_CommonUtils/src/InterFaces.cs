/*
 * Declares the plugin contracts: import metadata and text extraction, a controller that finds
 * importers by extension, text hooks around translation, and a window that syncs the text
 * position.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CommonUtils
{
    #region ITextImport interface

    public interface ITextImportMetaData     // For MEF
    {
        /// <summary>
        /// In a MEF metadata view, DefaultValue supplies the value when an export leaves that key
        /// out; properties without it, such as Description and FileExtension, must be supplied for
        /// the export to match.
        /// </summary>
        [DefaultValue(false)]
        bool IsMovie { get; }
        [DefaultValue(false)]
        bool SpecialFormat { get; }
        string Description { get; }
        /// <summary>
        /// May hold several patterns separated by semicolons, such as "*.txt; *.doc"; shell
        /// registration removes "*" and spaces before splitting.
        /// </summary>
        string FileExtension { get; }

        [DefaultValue("")]
        string Provider { get; }
        [DefaultValue(false)]
        bool HasLicense { get; }
        [DefaultValue("")]
        string ContextMenuText { get; }
        [DefaultValue("")]
        string IconName { get; }
        [DefaultValue("")]
        string URL { get; }
    }

    public interface ITextImport
    {
        /// <summary>
        /// fileName is passed by ref, so an importer can replace it.
        /// </summary>
        string GetAllTextFromFile(ref string fileName, out System.Text.Encoding encoding);
        event EventHandler ProgressChanged;
    }
    #endregion

    public  interface ITextImportController
    {
        System.Collections.Generic.IEnumerable<Lazy<ITextImport, ITextImportMetaData>> TextProviders { get; }

        Lazy<ITextImport, ITextImportMetaData> this[string extension] { get;  }
    }



    public interface ITextManipulation
    {
        string PreTranslation(string frg);
        string PostTranslation(string frg);

        System.Collections.Generic.IList<string[]> GetSplitedText(string text);

        string LogoFormat { get; }
    }

    public interface IUIMisc: IWin32Window
    {
        void SynchronizeText(int line, int col, int firstVisibleLine);
        string ToLanguage { get; }
        bool  IsReady { get;  }
    }

}

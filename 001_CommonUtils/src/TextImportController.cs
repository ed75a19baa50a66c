using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace CommonUtils
{
    /// <summary>
    /// The plug-in controller that MEFController imports under the contract "TextExtractor". It
    /// holds every ITextImport export with its metadata; the indexer takes a plug-in's whole
    /// FileExtension string.
    /// </summary>
    [Export("TextExtractor", typeof(ITextImportController))]
    public class TextImportController : ITextImportController
    {
        [ImportMany(typeof(ITextImport))]
        private IEnumerable<Lazy<ITextImport, ITextImportMetaData>> _textProviders = null;

        public IEnumerable<Lazy<ITextImport, ITextImportMetaData>> TextProviders
        {
            get { return _textProviders; }
        }

        /// <summary>
        /// Null when no plug-in has this FileExtension string.
        /// </summary>
        public Lazy<ITextImport, ITextImportMetaData> this[string extension]
        {
            get { return _textProviders.FirstOrDefault(p => p.Metadata.FileExtension == extension); }
        }
    }
}

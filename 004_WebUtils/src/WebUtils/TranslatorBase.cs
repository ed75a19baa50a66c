using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml;

namespace WebUtils
{
    /// <summary>
    /// Base of the translation providers: the language pair, the request pieces a provider
    /// overrides, the persisted provider data and the factory that makes a provider.
    /// </summary>
    public abstract class TranslatorBase
    {
        /// <summary>
        /// Element names of the persisted client id and secret under the BingTranslator root.
        /// </summary>
        protected const string _Key_ClientId = "ClientId";
        protected const string _Key_ClientSecret = "ClientSecret";

        /// <summary>
        /// Name of the element GetAvailableLanguagesAsXML adds with the date the list was made.
        /// </summary>
        protected const string _defCkField = "ckdate";
        internal static DateTime _ckDate = DateTime.Today;

        /// <summary>
        /// The persisted provider data, a file beside this library.
        /// </summary>
        internal const string _persistedFileName = "BingTranslator.xml";

        public string FromLang { get; set; }
        public string ToLang { get; set; }
        public string SpecialFormat { get; set; }
        /// <summary>
        /// The window that asked for the provider.
        /// </summary>
        public IWin32Window Owner { get; protected set; }

        /// <summary>
        /// The raw answer of the last request, read by parseContent.
        /// </summary>
        protected string Content { get; set; }

        protected abstract string Url { get; }
        protected abstract string GetPostData();
        protected abstract void parseContent();

        public abstract string Translate(string strText, string from = null, string to = null);

        /// <summary>
        /// Makes the provider for the given languages. Only the web-service provider (Bing, which
        /// Auto also picks) exists.
        /// </summary>
        public static TranslatorBase CreateProvider(IWin32Window owner, TranslatorProvider provider, string from, string to)
        {
            switch (provider)
            {
                case TranslatorProvider.Auto:
                case TranslatorProvider.Bing:
                    TranslatorBase translator = BingTranslator.Create(from, to);
                    translator.Owner = owner;
                    return translator;
                default:
                    throw new NotSupportedException(EnumHelper.GetDescription(provider));
            }
        }

        /// <summary>
        /// Loads the persisted provider data; without a readable file an empty BingTranslator
        /// document is returned.
        /// </summary>
        public static XmlDocument LoadPersistedData()
        {
            XmlDocument doc = new XmlDocument();
            string file = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _persistedFileName);
            try
            {
                if (File.Exists(file))
                {
                    doc.Load(file);
                    return doc;
                }
            }
            catch (XmlException)
            {
            }
            doc.LoadXml("<BingTranslator/>");
            return doc;
        }

        /// <summary>
        /// Before saving: drops the parent rows no relation uses any more (texts no correction
        /// refers to) and accepts the changes.
        /// </summary>
        public static void ShrinkDataSet(DataSet dataSet)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                if (table.ChildRelations.Count == 0)
                    continue;
                foreach (DataRow row in table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && table.ChildRelations.Cast<DataRelation>().All(rel => r.GetChildRows(rel).Length == 0)).ToList())
                    row.Delete();
            }
            dataSet.AcceptChanges();
        }

        /// <summary>
        /// After saving or loading: every auto-numbered column goes on after its largest key, so a
        /// new row never takes a key that is already saved.
        /// </summary>
        public static void RestoreDataSet(DataSet dataSet)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                foreach (DataColumn column in table.Columns.Cast<DataColumn>().Where(c => c.AutoIncrement))
                {
                    long max = table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r[column] != DBNull.Value).Select(r => Convert.ToInt64(r[column])).DefaultIfEmpty(column.AutoIncrementSeed - column.AutoIncrementStep).Max();
                    column.AutoIncrementSeed = max + column.AutoIncrementStep;
                }
            }
        }

        /// <summary>
        /// Makes a service call with no synchronization context on the calling thread. Under Mono
        /// the web request resumes its own awaits on the context it captured from the caller; on a
        /// window's thread, which is blocked waiting for that very call, they could not run before
        /// the call timed out.
        /// </summary>
        internal static T CallService<T>(Func<T> call)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                return call();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        public static class UrlEncoder
        {
            public static string Encode(string text)
            {
                return HttpUtility.UrlEncode(text);
            }
        }
    }
}

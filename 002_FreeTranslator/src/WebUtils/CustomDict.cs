/*
 * A typed DataSet built by hand: the constructor adds two tables and two relations that tie both
 * index columns of Links to Repository.Index. Each table overrides GetRowType and
 * NewRowFromBuilder, so NewRow and ReadXml produce RepositoryRow and LinksRow objects. Their
 * properties read and write columns by name and cast the results. ApplyCorrections in
 * FreeTranslatorForm filters Links by language pair and follows both relations to get the original
 * and corrected texts.
 */
using System;
using System.Data;

namespace WebUtils
{
    /// <summary>
    /// The custom dictionary: the texts (Repository) and the corrections between them (Links). A
    /// link says that for From -> To the text at SourceIndex is corrected to the text at
    /// DestinationIndex.
    /// </summary>
    public class CustomDict : DataSet
    {
        public CustomDict()
        {
            DataSetName = "CustomDict";
            Repository = new RepositoryDataTable();
            Links = new LinksDataTable();
            // Both tables must be in Tables before Relations.Add, because a relation can only join
            // tables of the same DataSet.
            Tables.Add(Repository);
            Tables.Add(Links);
            // ApplyCorrections calls GetParentRow with these relation names as strings, so
            // renaming one breaks it. By default, Add also creates foreign-key constraints, so
            // each link's indexes must already exist in Repository.
            Relations.Add("Links_RepositorySource", Repository.IndexColumn, Links.SourceIndexColumn);
            Relations.Add("Repository_LinksDestination", Repository.IndexColumn, Links.DestinationIndexColumn);
        }

        public RepositoryDataTable Repository { get; private set; }
        public LinksDataTable Links { get; private set; }

        public class RepositoryDataTable : DataTable
        {
            internal RepositoryDataTable()
                : base("Repository")
            {
                IndexColumn = Columns.Add("Index", typeof(int));
                // The first added row gets Index 1, the next 2, and so on, so callers need not
                // pick indexes.
                IndexColumn.AutoIncrement = true;
                IndexColumn.AutoIncrementSeed = 1;
                Columns.Add("Text", typeof(string));
                // The primary key keeps Index unique and non-null, which the relations need of
                // their parent column.
                PrimaryKey = new[] { IndexColumn };
            }

            internal DataColumn IndexColumn { get; private set; }

            public void AddRepositoryRow(RepositoryRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                // Without these two overrides, rows would be plain DataRow and the casts to
                // RepositoryRow would fail.
                return typeof(RepositoryRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RepositoryRow(builder);
            }
        }

        public class RepositoryRow : DataRow
        {
            internal RepositoryRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public int Index
            {
                get { return (int)this["Index"]; }
                set { this["Index"] = value; }
            }

            public string Text
            {
                // Throws InvalidCastException when Text holds DBNull.
                get { return (string)this["Text"]; }
                set { this["Text"] = value; }
            }
        }

        public class LinksDataTable : DataTable
        {
            internal LinksDataTable()
                : base("Links")
            {
                SourceIndexColumn = Columns.Add("SourceIndex", typeof(int));
                DestinationIndexColumn = Columns.Add("DestinationIndex", typeof(int));
                // From and To hold language keys; ApplyCorrections selects links with a filter
                // such as "From = 'en' and To = 'es'".
                Columns.Add("From", typeof(string));
                Columns.Add("To", typeof(string));
                // Decides whether ReplaceWords ignores case for this correction.
                Columns.Add("CaseSensitive", typeof(bool));
            }

            internal DataColumn SourceIndexColumn { get; private set; }
            internal DataColumn DestinationIndexColumn { get; private set; }

            public void AddLinksRow(LinksRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(LinksRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LinksRow(builder);
            }
        }

        public class LinksRow : DataRow
        {
            internal LinksRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public int SourceIndex
            {
                get { return (int)this["SourceIndex"]; }
                set { this["SourceIndex"] = value; }
            }

            public int DestinationIndex
            {
                get { return (int)this["DestinationIndex"]; }
                set { this["DestinationIndex"] = value; }
            }

            public string From
            {
                get { return (string)this["From"]; }
                set { this["From"] = value; }
            }

            public string To
            {
                get { return (string)this["To"]; }
                set { this["To"] = value; }
            }

            public bool CaseSensitive
            {
                get { return (bool)this["CaseSensitive"]; }
                set { this["CaseSensitive"] = value; }
            }
        }
    }
}

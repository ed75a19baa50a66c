using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace WebUtils
{
    /// <summary>
    /// Builds joined tables inside a DataSet.
    /// </summary>
    public class DataSetHelper
    {
        private readonly DataSet _dataSet;

        public DataSetHelper(DataSet dataSet)
        {
            _dataSet = dataSet;
        }

        /// <summary>
        /// Makes the table tableName (replacing one of that name) from the rows of sourceTable that
        /// pass rowFilter, in sort order. fieldList is comma separated, each "Column [Alias]" or
        /// "Relation.Column [Alias]", the latter read from the row's parent through that relation.
        /// </summary>
        public void SelectJoinInto(string tableName, DataTable sourceTable, string fieldList, string rowFilter, string sort, out DataTable table)
        {
            var fields = fieldList.Split(',').Select(f => f.Trim()).Where(f => f.Length > 0).Select(f =>
            {
                string[] parts = f.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int dot = parts[0].IndexOf('.');
                DataRelation relation = dot < 0 ? null : _dataSet.Relations[parts[0].Substring(0, dot)];
                if (dot >= 0 && relation == null)
                    throw new ArgumentException("No relation " + parts[0].Substring(0, dot), "fieldList");
                string column = parts[0].Substring(dot + 1);
                DataColumn source = (relation == null ? sourceTable : relation.ParentTable).Columns[column];
                if (source == null)
                    throw new ArgumentException("No column " + parts[0], "fieldList");
                return new { relation, column, alias = parts.Length > 1 ? parts[1] : column, type = source.DataType };
            }).ToList();

            if (_dataSet.Tables.Contains(tableName))
                _dataSet.Tables.Remove(tableName);
            table = new DataTable(tableName);
            foreach (var field in fields)
                table.Columns.Add(field.alias, field.type);

            foreach (DataRow row in sourceTable.Select(rowFilter, sort))
            {
                table.Rows.Add(fields.Select(field =>
                {
                    DataRow from = field.relation == null ? row : row.GetParentRow(field.relation);
                    return from == null ? DBNull.Value : from[field.column];
                }).ToArray());
            }
            _dataSet.Tables.Add(table);
        }
    }

    public static class StringExtensions
    {
        /// <summary>
        /// True when text stands in expression as whole words, compared as comparison says: "the
        /// cat" holds "cat" but not "ca".
        /// </summary>
        public static bool InExpression(this string expression, string text, StringComparison comparison)
        {
            if (string.IsNullOrEmpty(expression) || string.IsNullOrEmpty(text))
                return false;
            bool ignoreCase = comparison == StringComparison.OrdinalIgnoreCase || comparison == StringComparison.CurrentCultureIgnoreCase || comparison == StringComparison.InvariantCultureIgnoreCase;
            return Regex.IsMatch(expression, WordPattern(text), ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
        }

        /// <summary>
        /// Replaces text where it stands as whole words in expression.
        /// </summary>
        internal static string ReplaceWords(this string expression, string text, string replacement, bool caseSensitive)
        {
            return Regex.Replace(expression, WordPattern(text), replacement.Replace("$", "$$"), caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// text, not inside a longer word where it starts or ends with a letter or digit.
        /// </summary>
        private static string WordPattern(string text)
        {
            return (char.IsLetterOrDigit(text[0]) ? @"(?<![\p{L}\p{N}])" : "") + Regex.Escape(text) + (char.IsLetterOrDigit(text[text.Length - 1]) ? @"(?![\p{L}\p{N}])" : "");
        }
    }
}

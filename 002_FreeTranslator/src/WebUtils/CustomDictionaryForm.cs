/*
 * Lets the user store corrections to the parent translator's output for the current language pair,
 * and browse or delete the stored pairs. Words live in the Repository table, and each correction
 * is a Links row pointing from a source word's index to a destination word's index, with from/to
 * language codes and a case-sensitivity flag. OnLoad must run first. It takes the owner form, its
 * selected language pair and its dictionary dataset, and locks the owner's translate controls.
 * OnClosed saves the dataset to file and unlocks those controls. Adding a pair and showing either
 * list tab both build a joined table named "Joint" through DataSetHelper.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;

namespace WebUtils
{
    public partial class CustomDictionaryForm : Form
    {
        /// <summary>
        /// Owning translator form, set in OnLoad; its translate button and combo boxes stay
        /// disabled while this form is open and are re-enabled in OnClosed.
        /// </summary>
        private FreeTranslatorForm _parent;
        /// <summary>
        /// Created lazily on the first add or tab switch, then reused to build the "Joint" table.
        /// </summary>
        private DataSetHelper _dsHelper;
        /// <summary>
        /// Language pair chosen in the parent when the form loads; Key is written into Links rows
        /// and query filters, while Value appears only in captions.
        /// </summary>
        private KeyValuePair<string, string> _from;
        private KeyValuePair<string, string> _to;
        /// <summary>
        /// The parent's own dictionary dataset, not a copy, so every row added or deleted here
        /// changes what the parent holds.
        /// </summary>
        private CustomDict _dataset;
        public CustomDictionaryForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Prefills both boxes with the trimmed selection; setting Text raises TextChanged, so the
        /// Add button, disabled in the designer, becomes enabled when the selection is not blank.
        /// </summary>
        public CustomDictionaryForm(string selection)
            : this()
        {
            _txtCorrected.Text = _txtTranslated.Text = selection.Trim();
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Owner must be a FreeTranslatorForm, shown as this form's owner before loading,
            // because every later step reads from it.
            _parent = Owner as FreeTranslatorForm;
            _parent._btnTranslate.Enabled = false;
            _parent._cbxTo.Enabled = false;
            _parent._cbxFrom.Enabled = false;
            _parent._ckbCalcAccuracy.Enabled = false;
            // The parent's combos were just disabled, so this pair cannot change while the form is
            // open.
            _from = (KeyValuePair<string, string>)_parent._cbxFrom.SelectedItem;
            _to = (KeyValuePair<string, string>)_parent._cbxTo.SelectedItem;

            Text = String.Format("Corrections for {0} <-> {1} dictionary", _from.Value, _to.Value);
            _lblTranslated.Text = String.Format("Result for {0} <-> {1} translation:", _from.Value, _to.Value);
            
            //show the appropriate from and to dictionary
            _dataset = _parent.CustomDictDataset;
            
            //auto set the name of the tabs on the flies..
            _translationTabPage.Text = string.Format("{0}->{1}", _from.Value, _to.Value);
            _reverseTranslationTabPage.Text = string.Format("{0}->{1}", _to.Value, _from.Value);
        }
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // base.OnActivated raises Activated, which runs CustomDictionaryForm_Activated, and
            // the caret then lands in the corrected-result box.
            _txtCorrected.Focus();
        }
        protected override void OnClosed(EventArgs e)
        {
            //only save the dictionary once exited
            try
            {
                // The join is derived from Links and Repository, so it is dropped before writing
                // to keep it out of the saved XML.
                if (_dataset.Tables["Joint"] != null)
                {
                    _dataset.Tables.Remove("Joint");
                }
                TranslatorBase.ShrinkDataSet(_dataset);
                _dataset.WriteXml(FreeTranslatorForm._fileDictLoc);
            }
            catch (Exception err)
            {
                MessageBox.Show(_parent, err.Message, "Dataset error");
            }
            finally
            {
                // Runs whether or not saving failed, handing the parent's dataset to
                // RestoreDataSet before the parent's controls are unlocked below.
                TranslatorBase.RestoreDataSet(_parent._dataset);
            }
            base.OnClosed(e);
            _parent._btnTranslate.Enabled = true;
            _parent._cbxTo.Enabled = true;
            _parent._cbxFrom.Enabled = true;
            _parent._ckbCalcAccuracy.Enabled = true;
            Dispose(false);
        }
        private void _btnReverseTranslate_Click(object sender, EventArgs e)
        {
            var prov = TranslatorBase.CreateProvider(this, TranslatorProvider.Bing, _to.Key, _from.Key);
            string desired = prov.Translate(_txtTranslated.Text, null, null).Trim();
        }
        private void _btnAddTranslation_Click(object sender, EventArgs e)
        {
            try
            {
                CustomDict.RepositoryRow ro = null;

                // Guards a click with either box empty; TextChanged normally keeps the button
                // disabled in that case.
                if (_txtCorrected.Text.Length == 0 || _txtTranslated.Text.Length == 0)
                {
                    return;
                }

                //check to see if word exists in a repository pair
                DataTable jointTable;
                // Reuses a join kept from an earlier add; otherwise builds one limited to the
                // current from/to pair, with case-sensitive rows first.
                if (_dataset.Tables["Joint"] != null)
                {
                    jointTable = _dataset.Tables["Joint"];
                }
                else
                {
                    if (_dsHelper == null)
                    {
                        var ds = _dataset.Tables[0].DataSet;
                        _dsHelper = new DataSetHelper(ds);
                    }
                    
                    _dsHelper.SelectJoinInto(
                        "Joint",
                        _dataset.Links,
                        "From ,To ,CaseSensitive caseing,Repository_LinksDestination.Text Correction, Links_RepositorySource.Text Original",
                        String.Format("From ='{0}' and To = '{1}'", _from.Key, _to.Key),
                        "CaseSensitive desc",
                        out jointTable);
                    // StrLen is the length of the original text; it is added only when the join is
                    // freshly built, since a reused join already has it.
                    var lenExpression = new DataColumn("StrLen", typeof(int), "Len(Original)");
                    jointTable.Columns.Add(lenExpression);
                }

                // Doubling single quotes keeps the user's text inside the filter's quoted literal;
                // LIKE with % on both sides finds every correction containing the translated text,
                // e.g. 'cat' matches 'the cat sat'.
                DataRow[] drs = jointTable.Select(string.Format("Correction like '%{0}%' and From = '{1}' and to = '{2}'",
                    _txtTranslated.Text.Replace("'", "''"), _from.Key, _to.Key));
                if (drs.Length > 0)
                {
                    // A containing match alone raises no prompt; only a row that InExpression
                    // accepts makes the duplicate question appear. That check compares ordinally,
                    // with case when the row's caseing flag is true and ignoring case otherwise.
                    bool exactMatch = false;
                    foreach (var dr in drs)
                    {
                        //check for exact string matching..
                        if ((dr["Correction"] as string).InExpression(_txtTranslated.Text, (bool)dr["caseing"] ?
                            StringComparison.Ordinal :
                            StringComparison.OrdinalIgnoreCase))
                        {
                            exactMatch = true;
                            break;
                        }
                    }
                    string prompt = string.Format(
                        "'{0}' is already in a correction entry as '{1}'.\r\nDo you still want to add it to the dictionary?",
                         _txtTranslated.Text, drs[0]["Correction"]);
                    //confirm to save duplicate entries
                    if (exactMatch && MessageBox.Show(this, prompt, "Duplicate entry", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return;
                    }
                }

                //get source index
                int srcIndex = 0;
                int row = -1;
                // Looks up the translated text as a stored word. With case respected, the backward
                // loop keeps the last row whose Text equals it exactly. If none does, row ends at
                // -1 (three rows, none equal: 2, 1, 0, -1) and a new word is added. With case
                // ignored, the first selected row is reused.
                var srcRows = _dataset.Repository.Select(string.Format("Text = '{0}'", _txtTranslated.Text.Replace("'", "''"))) as CustomDict.RepositoryRow[];
                if (!_ckbIgnoreCase.Checked)
                {
                    row = srcRows.Length - 1;
                    for (; row >= 0; row--)
                    {
                        //search backwards
                        if (String.Compare(_txtTranslated.Text, srcRows[row].Text) == 0)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    row = 0;
                }
                if (srcRows.Length == 0 || row < 0)
                {
                    //new word so create it
                    ro = _dataset.Repository.NewRow() as CustomDict.RepositoryRow;
                    // The new word's Index value becomes the link's source; AcceptChanges commits
                    // the row so it is not left pending.
                    ro.Text = _txtTranslated.Text;
                    _dataset.Repository.AddRepositoryRow(ro);
                    srcIndex = ro.Index;
                    _dataset.Repository.AcceptChanges();
                }
                else
                {
                    //otherwise we have a match so use its index
                    srcIndex = (row < 0) ? 0 : srcRows[row].Index;
                }

                //get destination index
                row = -1;
                int destIndex = 0;
                // Same lookup for the corrected text, giving the link's destination index.
                var destRows = _dataset.Repository.Select(string.Format("Text = '{0}'", _txtCorrected.Text.Replace("'", "''"))) as CustomDict.RepositoryRow[];
                if (!_ckbIgnoreCase.Checked)
                {
                    row = destRows.Length - 1;
                    for (; row >= 0; row--)
                    {
                        //search backwards
                        if (String.Compare(_txtCorrected.Text, destRows[row].Text) == 0)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    row = 0;
                }
                if (destRows.Length == 0 || row < 0)
                {
                    //new word
                    ro = _dataset.Repository.NewRow() as CustomDict.RepositoryRow;
                    ro.Text = _txtCorrected.Text;
                    _dataset.Repository.AddRepositoryRow(ro);
                    _dataset.Repository.AcceptChanges();
                    destIndex = ro.Index;
                }
                else
                {
                    destIndex = (row < 0) ? 0 : destRows[row].Index;
                }

                //check that the link pair doesn't already exist
                var links = _dataset.Links.Select(string.Format("SourceIndex = {0} and From = '{1}' and To = '{2}' and DestinationIndex = {3}",
                    srcIndex, _from.Key, _to.Key, destIndex)) as CustomDict.LinksRow[];
                CustomDict.LinksRow lr = null, lr2 = null;
                if (links.Length == 0)
                {
                    //if not then create the link
                    lr = _dataset.Links.NewRow() as CustomDict.LinksRow;
                    lr.SourceIndex = srcIndex;
                    lr.DestinationIndex = destIndex;
                    // Records whether this correction should match case, taken from the Ignore
                    // Case box at the time of adding.
                    lr.CaseSensitive = !_ckbIgnoreCase.Checked;
                    lr.From = _from.Key;
                    lr.To = _to.Key;
                    _dataset.Links.AddLinksRow(lr);
                    _dataset.Repository.AcceptChanges();
                }
                else
                {
                    //otherwise just use it
                    lr = links[0];
                }

                //here were adding the reverse relationship too
                if (_ckbAddReverse.Checked)
                {
                    // The reverse link swaps both the indexes and the language codes, so the
                    // correction also applies in the opposite direction; the same existence check
                    // keeps it from being added twice.
                    links = _dataset.Links.Select(string.Format("SourceIndex = {0} and From = '{1}' and To = '{2}' and DestinationIndex = {3}",
                        destIndex, _to.Key, _from.Key, srcIndex)) as CustomDict.LinksRow[];
                    if (links.Length == 0)
                    {
                        lr2 = _dataset.Links.NewRow() as CustomDict.LinksRow;
                        lr2.SourceIndex = destIndex;
                        lr2.DestinationIndex = srcIndex;
                        lr2.CaseSensitive = !_ckbIgnoreCase.Checked;
                        lr2.From = _to.Key;
                        lr2.To = _from.Key;
                        _dataset.Links.AddLinksRow(lr2);
                        _dataset.Repository.AcceptChanges();
                    }
                    else
                    {
                        lr2 = links[0];
                    }
                }

                // The join no longer holds the new links, so the next check builds it again.
                _dataset.Tables.Remove("Joint");
                // Stays disabled until either text box changes and _txtDesired_TextChanged runs
                // again.
                _btnAddTranslation.Enabled = false;
                   
            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.Message, "Dataset error");
            }
        }
        /// <summary>
        /// Rebuilds the join on every visit to a list tab, so the grid reflects links added or
        /// deleted since the last visit.
        /// </summary>
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            //if its the add tab page do nothing
            if (e.TabPageIndex == 0)
            {
                return;
            }
            
            DataSet ds;

            if (_dsHelper == null)
            {
                ds = _dataset.Tables[0].DataSet;
                _dsHelper = new DataSetHelper(ds);
            }
            
            // Unlike the add path, this join has no filter and carries both indexes, because each
            // tab filters by its own direction and UserDeletingRow needs the indexes to find
            // links.
            DataTable jointTable;
            
            //for both tabs we need the join
            _dsHelper.SelectJoinInto(
                "Joint",
                _dataset.Links,
                "SourceIndex, DestinationIndex, From , To , Links_RepositorySource.Text Original,Repository_LinksDestination.Text Correction, CaseSensitive caseing",
                "",
                "CaseSensitive desc",
                out jointTable);
            var expression = new DataColumn("StrLen", typeof(int));
            expression.Expression = "Len(Original)";
            jointTable.Columns.Add(expression);

            // Tab 1 lists this pair's direction with the shortest originals first; tab 2 lists the
            // reverse direction with the longest first. Any other index binds nothing.
            switch (e.TabPageIndex)
            {
                default:
                    return;

                //for the second tab we need to expand both source and destination indexes
                case 1:
                    //we must filter out only from words selected from the parent
                    _dataGridViewTranslation.DataSource = new DataView(
                        jointTable,
                        string.Format("From ='{0}' and To = '{1}'", _from.Key, _to.Key),
                        "StrLen, caseing desc, Original",
                        DataViewRowState.CurrentRows);
                    //hide these columns as they only ident the text
                    _dataGridViewTranslation.Columns["SourceIndex"].Visible = false;
                    // The index columns stay in the view, only hidden, because deletion reads them
                    // from the bound row.
                    _dataGridViewTranslation.Columns["DestinationIndex"].Visible = false;
                    break;

                case 2:
                    _dataGridViewReverseTranslation.DataSource = new DataView(
                        jointTable,
                        string.Format("From ='{0}' and To = '{1}'", _to.Key, _from.Key),
                        "StrLen desc, caseing desc, Correction",
                        DataViewRowState.CurrentRows);
                    _dataGridViewReverseTranslation.Columns["SourceIndex"].Visible = false;
                    _dataGridViewReverseTranslation.Columns["DestinationIndex"].Visible = false;
                    break;
            }
        }
        //used to let the user know if they can add to the dictionary or that they must first have text
        private void _txtDesired_TextChanged(object sender, EventArgs e)
        {
            _btnAddTranslation.Enabled =
                _txtCorrected.Text.Length > 0 && _txtTranslated.Text.Length > 0;
        }

        private void CustomDictionaryForm_Activated(object sender, EventArgs e)
        {
            // Reads the target-language combo's selected value and passes it to the parent's
            // ChangeInputLanguage each time this form is activated.
            var lang = _parent._cbxTo.ComboBox.SelectedValue.ToString();
            _parent.ChangeInputLanguage(lang, false);
        }

        private void UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Reads the grid row's bound DataRowView, so it works only on grids bound to a
            // DataView of the join. The event is not cancelled, so the grid still removes its own
            // row afterwards.
            var dro = e.Row.DataBoundItem as DataRowView;

            //get the index of the source and destination text
            int srcIndex = (int)dro.Row["SourceIndex"];
            int destIndex = (int)dro.Row["DestinationIndex"];

            //get the links to the text that have the same from and to but has the 
            //correct translation as the source and destination text
            var linksRow = _dataset.Links.Select(string.Format("From ='{0}' and To = '{1}' and SourceIndex = {2} and DestinationIndex = {3}",
                dro.Row["From"], dro.Row["To"], srcIndex, destIndex));

            //delete the rows
            if (linksRow != null && linksRow.Length > 0)
            {
                foreach (var lr in linksRow)
                {
                    // Delete followed by AcceptChanges removes the rows from Links outright rather
                    // than leaving them marked as deleted.
                    lr.Delete();
                }
                _dataset.Links.AcceptChanges();
            }

            //get the reverse of it: its source is this one's destination
            linksRow = _dataset.Links.Select(string.Format("From ='{0}' and To = '{1}' and SourceIndex = {2} and DestinationIndex = {3}",
                dro.Row["To"], dro.Row["From"], destIndex, srcIndex));

            // The opposite link is deleted whether or not 'Update reverse translation too' created
            // it; when none exists, Select returns an empty array and nothing happens.
            if (linksRow != null && linksRow.Length > 0)
            {
                foreach (var lr in linksRow)
                {
                    lr.Delete();
                }
                _dataset.Links.AcceptChanges();
            }
            // The words stay, as other corrections may use them; ShrinkDataSet drops those that no
            // correction uses when the dictionary is saved.
        }

        private void _btnDelete_Click(object sender, EventArgs e)
        {
            // Runs the same deletion as the grid's delete key on the current row, then reselects
            // tab 1 to rebuild its view from the updated Links table.
            var row = _dataGridViewTranslation.CurrentRow;
            if (row != null)
            {
                UserDeletingRow(_dataGridViewTranslation, new DataGridViewRowCancelEventArgs(row));
                var te = new TabControlEventArgs(_translationTabPage, 1, TabControlAction.Selected);
                tabControl1_Selected(this, te);
            }
        }

        private void _btnDelete2_Click(object sender, EventArgs e)
        {
            // Rebuilds with index 2, so tabControl1_Selected refreshes the reverse-direction grid;
            // that handler switches on the index, not on the tab page passed in.
            var row = _dataGridViewReverseTranslation.CurrentRow;
            if (row != null)
            {
                UserDeletingRow(_dataGridViewReverseTranslation, new DataGridViewRowCancelEventArgs(row));
                var te = new TabControlEventArgs(_translationTabPage, 2, TabControlAction.Selected);
                tabControl1_Selected(this, te);
            }
        }
    }
}

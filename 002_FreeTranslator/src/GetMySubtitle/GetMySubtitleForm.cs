/*
 * Drives a subtitle download window: the user picks a movie file or folder and languages, and the
 * form turns those choices into an argument array for Client.Main_old, which runs on a
 * BackgroundWorker and reports progress back into the status bar. Radio buttons, check boxes and
 * the checked language list are restored from WebUtils settings on load and written back on close.
 * After a successful run, the form can hand the found subtitle to a FreeTranslatorForm for
 * translation or start the movie in the system's player. The language list and the worker share
 * state through _crtIndex, _movieFile and MovieFile._lastSubtitleFileName.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using CommonUtils;
using SubtitleClient;
using WebUtils;

namespace GetMySubtitle
{
    public partial class GetMySubtitleForm : Form
    {
        /// <summary>
        /// Path given by the caller; when non-null, Load starts a download on its own as soon as at
        /// least one language is checked.
        /// </summary>
        private string _originalPath;
        /// <summary>
        /// Plug-in import controller shared through MEFController; only read here, to build the
        /// file dialog filter.
        /// </summary>
        private ITextImportController PlugInImportController
        {
            get { return MEFController.PlugInImportController; }
        }
        /// <summary>
        /// Any exception while building the form or the filter is shown in a message box, and
        /// construction still finishes, so the form may open with the designer's default filter.
        /// </summary>
        public GetMySubtitleForm(string originalPath=null)
        {
            try
            {
                _originalPath = originalPath;
                InitializeComponent();
                StringBuilder sb = new StringBuilder(50);
                sb.Append("All files|*.*");
                // Only providers flagged as movie types go into the filter, each after a "|". With
                // Description "Avi" and FileExtension "*.avi", one entry gives
                // "All files|*.*|Avi(*.avi)|*.avi", or "Avi-P(*.avi)|*.avi" with Provider "P".
                PlugInImportController.TextProviders.ToList().ForEach(
                    fr =>
                    {
                        if (fr.Metadata.IsMovie)
                        {
                            if (fr.Metadata.Provider == "")
                            {
                                sb.AppendFormat("|{0}({1})|{1}", fr.Metadata.Description, fr.Metadata.FileExtension);
                            }
                            else
                            {
                                sb.AppendFormat("|{0}-{2}({1})|{1}", fr.Metadata.Description, fr.Metadata.FileExtension, fr.Metadata.Provider);
                            }
                        }
                    });
                // Replaces the designer's fixed filter, so only "All files" and the movie
                // providers are offered.
                _openFileDialog.Filter = sb.ToString();
                sb.Clear();
                // Clears the designer's placeholder file name so the dialog opens with an empty
                // name box.
                _openFileDialog.FileName = "";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Exception thrown in ");
            }

        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }
        protected override void OnClosed(EventArgs e)
        {
            // CancelAsync only raises a flag; the worker learns of it through CancellationPending
            // and is not awaited here.
            if (_backgroundWorker.IsBusy)
            {
                _backgroundWorker.CancelAsync();
            }
            WebUtils.Properties.Settings.Default.Exact = _radioButtonExact.Checked;
            WebUtils.Properties.Settings.Default.Selected = _radioButtonSelectedLanguage.Checked;
            WebUtils.Properties.Settings.Default.Any = _radioButtonExistingLanguage.Checked;
            // Only two-letter codes of checked langMap entries are kept, so the list is rebuilt by
            // matching codes on the next load.
            StringCollection col = new StringCollection();
            for (int i = 0; i < _checkedListBox.CheckedItems.Count; i++)
            {
                var item = _checkedListBox.CheckedItems[i] as langMap;
                if (item != null)
                {
                    col.Add(item.twoLetter);
                }
            }
            WebUtils.Properties.Settings.Default.Languages = col;
            WebUtils.Properties.Settings.Default.Save();
            base.OnClosed(e);
        }


        /// <summary>
        /// Order matters: the list is filled before any radio button is set, because setting Exact
        /// or Any clears or checks every item, and SetCheckedLanguages must run after that
        /// clearing.
        /// </summary>
        private void GetMySubtitleForm_Load(object sender, EventArgs e)
        {
            if (!Visible)
            {
                return;
            }
            try
            {
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                // Indexing [0] throws if the assembly lacks the attribute; the catch then shows
                // the message and closes the form.
                var dscAttr = (System.Reflection.AssemblyDescriptionAttribute)asm.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), true)[0];
                var titleAttr = (System.Reflection.AssemblyFileVersionAttribute)asm.GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), true)[0];
                var version = asm.GetName().Version;
                Text = string.Format("{0} {1}.{2}", Text, version.Major, version.Minor);
                BingTranslator.LoadPersistedData();
                _checkedListBox.SuspendLayout();
                foreach (var ent in Client.theLangMap.OrderBy(x => x.description))
                {
                    _checkedListBox.Items.Add(ent, false);
                }
                _checkedListBox.DisplayMember = "description";
                _checkedListBox.ResumeLayout();
                // Default mode, kept when none of the three saved flags is true.
                _radioButtonSelectedLanguage.Checked = true;
                _buttonTranslate.Enabled = false;
                // Computed before languages are restored; the ItemCheck handler turns the button
                // on again when SetCheckedLanguages or the Any mode checks an item.
                _buttonGetSubTitle.Enabled = _checkedListBox.CheckedItems.Count > 0;
                if (WebUtils.Properties.Settings.Default.Exact)
                {
                    _radioButtonExact.Checked = true;
                    SetCheckedLanguages();
                }
                else if (WebUtils.Properties.Settings.Default.Selected)
                {
                    _radioButtonSelectedLanguage.Checked = true;
                    SetCheckedLanguages();
                }
                else if (WebUtils.Properties.Settings.Default.Any)
                {
                    _radioButtonExistingLanguage.Checked = true;
                }
                // Overrides the value bound from settings: subfolder search starts checked only
                // when the location is an existing directory.
                _checkBoxSubfolders.Checked = Directory.Exists(_txtLocation.Text);
                if (!_buttonGetSubTitle.Enabled)
                {
                    _toolStripStatusLabel.Text = "Please check at least a language to download";
                }
                if (_originalPath != null && _buttonGetSubTitle.Enabled)
                {
                    //start getMySubs
                    Invoke(new Action(() => _buttonGetSubTitle_Click(null, null)));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Exception thrown in ");
                Close();
            }
        }

        /// <summary>
        /// Checks the saved languages; when none of them matches an item, falls back to the target
        /// language saved by FreeTranslatorForm and then to "en". A failure while loading that data
        /// also ends in "en".
        /// </summary>
        private void SetCheckedLanguages()
        {
            bool hasValidSelections = false;
            var languages = WebUtils.Properties.Settings.Default.Languages;
            foreach (string lang in languages)
            {
                // |= keeps earlier successes, so one unknown code among valid ones does not
                // trigger the fallback.
                hasValidSelections |= SetSpecificLanguage(lang);
            }
            if (!hasValidSelections)
            {
                try
                {
                    FreeTranslatorForm.PersistedData data;
                    FreeTranslatorForm.LoadData(out data);
                    if (!SetSpecificLanguage(data.to))
                    {
                        SetSpecificLanguage("en");
                    }
                }
                catch (Exception)
                {
                    SetSpecificLanguage("en");
                }
            }
        }

        /// <summary>
        /// Returns true if at least one item with the given two-letter code was checked; null or
        /// empty codes return false without touching the list.
        /// </summary>
        private bool SetSpecificLanguage(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return false;
            }
            bool hasValidChecks = false;
            for (int i = 0; i < _checkedListBox.Items.Count; i++)
            {
                var dt = _checkedListBox.Items[i] as langMap;
                if (dt != null && dt.twoLetter == lang)
                {
                    // Raises ItemCheck, which in Exact mode unchecks every other item, so only the
                    // last language applied stays checked.
                    _checkedListBox.SetItemChecked(i, true);
                    hasValidChecks = true;
                    // In Exact mode the first match is enough; otherwise every item with this code
                    // is checked.
                    if(_radioButtonExact.Checked) break;
                }
            }
            return hasValidChecks;
        }


        /// <summary>
        /// Accepts only file-system drops, offering a copy effect; other data shows the no-drop
        /// cursor.
        /// </summary>
        private void GetMySubtitleForm_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void GetMySubtitleForm_DragDrop(object sender, DragEventArgs e)
        {
            Array array = (Array)e.Data.GetData(DataFormats.FileDrop);
            if (array != null)
            {
                // Only the first dropped entry is used; the rest are ignored.
                Invoke(new Func<string, bool>(ProcessFileSystemEntry), new object[] { array.GetValue(0).ToString() });
            }
        }
        private delegate void DroppedFileHandler(string s);
        /// <summary>
        /// Puts an existing directory or file path into the location box; a path that is neither
        /// leaves the box unchanged and still returns true.
        /// </summary>
        private bool ProcessFileSystemEntry(string Entry)
        {
            if (Directory.Exists(Entry))
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    _txtLocation.Text = Entry;
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
            else if (File.Exists(Entry))
            {
                _txtLocation.Text = Entry;
            }
            return true;
        }
        /// <summary>
        /// Index of the item whose ItemCheck is being applied in Exact mode, -1 otherwise; it stops
        /// the nested ItemCheck events raised by SetItemChecked from running the loop again.
        /// </summary>
        private int _crtIndex = -1;
        private void _checkedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Exact mode makes the list behave like single choice: checking item 3 unchecks all
            // others and re-checks 3.
            if (_radioButtonExact.Checked && _crtIndex < 0)
            {
                _crtIndex = e.Index;
                for (int i = 0; i < _checkedListBox.Items.Count; i++)
                {
                    _checkedListBox.SetItemChecked(i, e.Index == i);
                }
                _crtIndex = -1;
            }
            if (e.NewValue == CheckState.Checked)
            {
                _buttonGetSubTitle.Enabled = true;
            }
            else
            {
                // ItemCheck fires before the state changes, so the item being unchecked is still
                // counted; more than 1 means at least one other language stays checked.
                _buttonGetSubTitle.Enabled = _checkedListBox.CheckedItems.Count > 1;
            }
        }

        /// <summary>
        /// Entering Exact mode clears every check, so the user must pick one language again;
        /// renaming with the language is only available in this mode.
        /// </summary>
        private void _radioButtonExact_CheckedChanged(object sender, EventArgs e)
        {
            if (_radioButtonExact.Checked)
            {
                _checkBoxRename.Enabled = true;
                _crtIndex = -1;
                for (int i = 0; i < _checkedListBox.Items.Count; i++)
                {
                    _checkedListBox.SetItemChecked(i, false);
                }
            }
            else
            {
                _checkBoxRename.Enabled = false;
            }
        }

        /// <summary>
        /// Any Existing Language checks every item, which also enables the Get button through
        /// ItemCheck.
        /// </summary>
        private void _radioButtonExistingLanguage_CheckedChanged(object sender, EventArgs e)
        {
            if (_radioButtonExistingLanguage.Checked)
            {
                _crtIndex = -1;
                for (int i = 0; i < _checkedListBox.Items.Count; i++)
                {
                    _checkedListBox.SetItemChecked(i, true);
                }
            }
        }

        /// <summary>
        /// Set to the last subtitle name after a successful run; emptied when a new run starts.
        /// </summary>
        internal string _movieFile;

        /// <summary>
        /// The same button starts a run and, while the worker is busy, requests cancellation; a
        /// click during a pending cancel is ignored.
        /// </summary>
        public void _buttonGetSubTitle_Click(object sender, EventArgs e)
        {
            if (_backgroundWorker.CancellationPending)
            {
                return;
            }
            if (_backgroundWorker.IsBusy)
            {
                _backgroundWorker.CancelAsync();
                // Stays disabled until RunWorkerCompleted re-enables it, so a second cancel cannot
                // be requested.
                _buttonGetSubTitle.Enabled = false;
                _toolStripStatusLabel.Text = "Cancelling";
                return;
            }
            if (_checkedListBox.CheckedItems.Count == 0)
            {
                MessageBox.Show(this, "Select one ore more languages and try again!", "No languages were selected");
                return;
            }
            // Both a single movie file and a folder are valid targets; anything else stops before
            // the worker starts.
            if (!File.Exists(_txtLocation.Text) && !Directory.Exists(_txtLocation.Text))
            {
                MessageBox.Show(this, '\'' + _txtLocation.Text + "' is not a valid path!", "No target selected");
                return;
            }
            _toolStripStatusLabel.Text = "Starting download";
            // Disables only direct children of the table; nested buttons such as Translate and
            // Play keep their own Enabled value but are greyed out with their container.
            _tableLayoutPanel.Controls.OfType<Control>().ToList().ForEach(c => c.Enabled = ((c == _buttonGetSubTitle) || (c == _buttonExit)));
            _buttonGetSubTitle.Text = "&Cancel";
            // Argument order: location, comma-joined two-letter codes, then optional switches, the
            // ones Client.Main_old reads. Example: "C:\v", "en,fr", "-r", "-sub".
            List<string> args = new List<string>(6);
            args.Add(_txtLocation.Text);
            var ll = _checkedListBox.CheckedItems.OfType<langMap>().Select(x => x.twoLetter);
            string langs = string.Join(",", ll.ToArray());
            args.Add(langs);

            if (_checkBoxNewOnly.Checked)
            {
                args.Add("-r");
            }
            if (_checkBoxRename.Checked)
            {
                args.Add("-e");
            }
            if (_checkBoxFolders.Checked)
            {
                args.Add("-n");
            }
            if (_checkBoxSubfolders.Checked)
            {
                args.Add("-sub");
            }
            var arglist = args.ToArray();
            if (Client.movieFormats == null)
            {
                // Filled once from the translator's movie extensions with the dots removed, e.g.
                // ".avi" becomes "avi".
                Client.movieFormats = FreeTranslatorForm.AllMoviesExtensions.Select(s => s.Replace(".", "")).ToArray();
            }
            _backgroundWorker.RunWorkerAsync(arglist);
            _movieFile = "";
        }

        private void _buttonExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs on the worker thread; a non-zero return from Client.Main_old leaves Result null,
        /// which the completion handler reports as an error.
        /// </summary>
        private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _movieFile = null;
            if (Client.Main_old(e.Argument as string[], _backgroundWorker, e) != 0)
            {
                e.Result = null;
            }

        }

        /// <summary>
        /// Percentage is used as a message kind: 0 info, 1 warning, 2 error; other values are
        /// ignored, and nothing is shown once cancellation is pending.
        /// </summary>
        private void _backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (!_backgroundWorker.CancellationPending)
            {
                if (e.ProgressPercentage == 0)
                {
                    _toolStripStatusLabel.Text = "Info:" + e.UserState;
                }
                if (e.ProgressPercentage == 1)
                {
                    _toolStripStatusLabel.Text = "Warning:" + e.UserState;
                }
                if (e.ProgressPercentage == 2)
                {
                    _toolStripStatusLabel.Text = "Error:" + e.UserState;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends; error takes precedence over cancellation, which
        /// takes precedence over a result.
        /// </summary>
        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Application.UseWaitCursor = false;
            if (e.Error != null)
            {
                MessageBox.Show(
                    this,
                    e.Error.Message,
                    "Error getting the subtitles",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                _toolStripStatusLabel.Text = e.Error.Message;
            }
            else if (e.Cancelled)
            {
                _toolStripStatusLabel.Text = "Cancelled";
            }
            else if (e.Result != null)
            {
                _toolStripStatusLabel.Text = string.Format("Downloaded {0} files, last:{1}", e.Result.ToString(),MovieFile._lastSubtitleFileName);
                try
                {
                    // The result is expected to be the count of downloaded files; a non-int result
                    // lands in the catch and disables Play and Translate.
                    var count = (int)e.Result;
                    _buttonTranslate.Enabled = (count > 0);
                    // Play needs a single existing movie file, not a folder, as its target.
                    _btnPlay.Enabled = (count > 0)&&File.Exists(_txtLocation.Text);
                    _movieFile = MovieFile._lastSubtitleFileName;
                }
                catch
                {
                    _btnPlay.Enabled = _buttonTranslate.Enabled = false;
                }
            }
            else
            {
                _toolStripStatusLabel.Text = string.Format("Some error has occurred");
                _btnPlay.Enabled = _buttonTranslate.Enabled = false;
            }
            // Re-enables the table's direct children, undoing the disabling done when the run
            // started.
            _tableLayoutPanel.Controls.OfType<Control>().ToList().ForEach(c => c.Enabled = true);

            _buttonGetSubTitle.Text = "&Get Subtitle(s)";
            _buttonGetSubTitle.Enabled = true;
        }

        private void _btnSelectDirectory_Click(object sender, EventArgs e)
        {
            if (_folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                _txtLocation.Text = _folderBrowserDialog.SelectedPath;
            }
        }

        private void _btnSelectFile_Click(object sender, EventArgs e)
        {
            if (_openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                _txtLocation.Text = _openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Prefers a subtitle beside the selected movie, trying .srt before .sub, e.g.
        /// "C:\v\movie.avi" gives "C:\v\movie.srt"; otherwise the last downloaded subtitle name is
        /// used.
        /// </summary>
        private void _buttonTranslate_Click(object sender, EventArgs e)
        {
            var file = Path.Combine(Path.GetDirectoryName(_txtLocation.Text), Path.GetFileNameWithoutExtension(_txtLocation.Text));
            var exts = new[] {".srt", ".sub"};
            var ext = exts.FirstOrDefault(f => File.Exists(file + f));
            string media = ext == null ? MovieFile._lastSubtitleFileName : file + ext;
            // Reuses an already open translator window instead of opening a second one;
            // SingleOrDefault throws if more than one is open.
            FreeTranslatorForm myForm = Application.OpenForms.OfType<FreeTranslatorForm>().SingleOrDefault();
            if (myForm == null)
            {
                if (!string.IsNullOrWhiteSpace(media) && File.Exists(media))
                {
                    myForm = new FreeTranslatorForm(media);
                }
                else
                {
                    myForm = new FreeTranslatorForm(null);
                }
                myForm.Show();
                Application.DoEvents();
            }
            else
            {
                if (!myForm.Visible)
                {
                    myForm.Show(this);
                }
            }
            Application.DoEvents();
            // The subtitle is imported into the reused window too, not only passed to a new one.
            if (File.Exists(media))
            {
                myForm.ImportTextFromFile(media);
            }
            // Minimizes this form so the translator window is in front.
            WindowState = FormWindowState.Minimized;
        }

        private void _buttonPlay_Click(object sender, EventArgs e)
        {
            if (File.Exists(_txtLocation.Text))
            {
                StartMediaFile(_txtLocation.Text);
            }
            else
            {
                MessageBox.Show(this, '\'' + _txtLocation.Text + "' is not a file.\r\nPlease select another one.", "File Missing");
            }
        }

        /// <summary>
        /// Starts the movie only if a .srt or .sub with the same base name sits beside it;
        /// otherwise offers to pick one and copies it next to the movie. Returns true only when the
        /// user declines to pick a subtitle.
        /// </summary>
        private bool StartMediaFile(string file)
        {
            bool rslt = false;
            string media = Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file));
            string[] exts = new[] {".srt", ".sub"};
            var ext = exts.FirstOrDefault(f => File.Exists(media + f));
            if (!string.IsNullOrEmpty(ext))
            {
                UseWaitCursor = true;
                _btnPlay.Enabled = false;
                Application.DoEvents();
                try
                {
                    // Errors from starting the player are swallowed; the finally restores the
                    // cursor and the Play button.
                    StartVideo(file);
                }
                catch
                {
                }
                finally
                {
                    UseWaitCursor = false;
                    _btnPlay.Enabled = true;
                }
            }
            else
            {
                if (MessageBox.Show(this, string.Format("The '{0}.???'\r\nsubtitle could not be found.\r\nWould you like to select it?", media), "Can't find the subtitle file", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    try
                    {
                        using (var filteropenSubtitleFile = new OpenFileDialog())
                        {
                            filteropenSubtitleFile.InitialDirectory = Path.GetDirectoryName(file);
                            filteropenSubtitleFile.Multiselect = false;
                            filteropenSubtitleFile.SupportMultiDottedExtensions = true;
                            filteropenSubtitleFile.Filter = "Srt Files|*.srt|Sub Files|*.sub|All files|*.*";
                            filteropenSubtitleFile.FilterIndex = 1;
                            if (filteropenSubtitleFile.ShowDialog(this) == DialogResult.OK)
                            {
                                ext = Path.GetExtension(filteropenSubtitleFile.FileName);
                                // The copy takes the movie's base name with the chosen file's
                                // extension, e.g. "x.srt" becomes "C:\v\movie.srt"; File.Copy
                                // throws if that file already exists, and the message goes to the
                                // status bar.
                                File.Copy(filteropenSubtitleFile.FileName, media + ext);
                                UseWaitCursor = true;
                                _btnPlay.Enabled = false;
                                Application.DoEvents();
                                StartVideo(file);
                            }
                            else
                            {
                                rslt = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _toolStripStatusLabel.Text = ex.Message;
                    }
                    finally
                    {
                        UseWaitCursor = false;
                        _btnPlay.Enabled = true;
                    }
                }
                else
                {
                    rslt = true;
                }
            }
            return rslt;
        }
        /// <summary>
        /// Opens the file with the shell's associated application; the path is quoted so spaces
        /// survive, and the working directory is the movie's folder.
        /// </summary>
        public static void StartVideo(string file)
        {
            ProcessStartInfo psi = new ProcessStartInfo(string.Format("\"{0}\"", file));
            // Mono's shell execute does not reach the system's opener for a document, so there the
            // opener, xdg-open, is named with the quoted path as its argument.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                psi = new ProcessStartInfo("xdg-open", psi.FileName);
            psi.WorkingDirectory = Path.GetDirectoryName(file);
            psi.UseShellExecute = true;
            // Start the process.
            Process.Start(psi);
        }

        /// <summary>
        /// Subfolder search makes sense only for an existing, non-empty directory path, so the box
        /// is disabled for files and invalid text.
        /// </summary>
        private void _txtLocation_TextChanged(object sender, EventArgs e)
        {
            _checkBoxSubfolders.Enabled = (_txtLocation.Text.Length > 0) && Directory.Exists(_txtLocation.Text);
        }
    }
}

namespace GetMySubtitle
{
    partial class GetMySubtitleForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GetMySubtitleForm));
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this._toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._menuStrip = new System.Windows.Forms.MenuStrip();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._btnSelectFile = new System.Windows.Forms.Button();
            this._btnSelectDirectory = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this._groupBox = new System.Windows.Forms.GroupBox();
            this._filesGroupBox = new System.Windows.Forms.GroupBox();
            this._checkBoxFolders = new System.Windows.Forms.CheckBox();
            this._checkBoxSubfolders = new System.Windows.Forms.CheckBox();
            this._checkBoxNewOnly = new System.Windows.Forms.CheckBox();
            this._checkBoxRename = new System.Windows.Forms.CheckBox();
            this._langGroupBox = new System.Windows.Forms.GroupBox();
            this._radioButtonExact = new System.Windows.Forms.RadioButton();
            this._radioButtonSelectedLanguage = new System.Windows.Forms.RadioButton();
            this._buttonTranslate = new System.Windows.Forms.Button();
            this._radioButtonExistingLanguage = new System.Windows.Forms.RadioButton();
            this._checkedListBox = new System.Windows.Forms.CheckedListBox();
            this._buttonGetSubTitle = new System.Windows.Forms.Button();
            this._buttonExit = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this._btnPlay = new System.Windows.Forms.Button();
            this._txtLocation = new System.Windows.Forms.TextBox();
            this._backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this._statusStrip.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            this._groupBox.SuspendLayout();
            this._filesGroupBox.SuspendLayout();
            this._langGroupBox.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _statusStrip
            // 
            this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripStatusLabel});
            this._statusStrip.Location = new System.Drawing.Point(0, 335);
            this._statusStrip.Name = "_statusStrip";
            this._statusStrip.Size = new System.Drawing.Size(669, 22);
            this._statusStrip.TabIndex = 0;
            this._statusStrip.Text = "Ready";
            // 
            // _toolStripStatusLabel
            // 
            this._toolStripStatusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._toolStripStatusLabel.Name = "_toolStripStatusLabel";
            this._toolStripStatusLabel.Size = new System.Drawing.Size(39, 17);
            this._toolStripStatusLabel.Text = "Ready";
            // 
            // _menuStrip
            // 
            this._menuStrip.Location = new System.Drawing.Point(0, 0);
            this._menuStrip.Name = "_menuStrip";
            this._menuStrip.Size = new System.Drawing.Size(669, 24);
            this._menuStrip.TabIndex = 1;
            this._menuStrip.Text = "File";
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel.ColumnCount = 2;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.Controls.Add(this._btnSelectFile, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._btnSelectDirectory, 1, 0);
            this._tableLayoutPanel.Controls.Add(this.label1, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._groupBox, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._checkedListBox, 1, 3);
            this._tableLayoutPanel.Controls.Add(this._buttonGetSubTitle, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._buttonExit, 1, 4);
            this._tableLayoutPanel.Controls.Add(this.panel1, 0, 2);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 24);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 5;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(669, 311);
            this._tableLayoutPanel.TabIndex = 2;
            // 
            // _btnSelectFile
            // 
            this._btnSelectFile.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._btnSelectFile.AutoSize = true;
            this._btnSelectFile.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnSelectFile.Location = new System.Drawing.Point(118, 3);
            this._btnSelectFile.Name = "_btnSelectFile";
            this._btnSelectFile.Size = new System.Drawing.Size(98, 23);
            this._btnSelectFile.TabIndex = 0;
            this._btnSelectFile.Text = "Select Media &File";
            this._btnSelectFile.UseVisualStyleBackColor = true;
            this._btnSelectFile.Click += new System.EventHandler(this._btnSelectFile_Click);
            // 
            // _btnSelectDirectory
            // 
            this._btnSelectDirectory.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._btnSelectDirectory.AutoSize = true;
            this._btnSelectDirectory.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnSelectDirectory.Location = new System.Drawing.Point(439, 3);
            this._btnSelectDirectory.Name = "_btnSelectDirectory";
            this._btnSelectDirectory.Size = new System.Drawing.Size(124, 23);
            this._btnSelectDirectory.TabIndex = 1;
            this._btnSelectDirectory.Text = "Select Media &Directory";
            this._btnSelectDirectory.UseVisualStyleBackColor = true;
            this._btnSelectDirectory.Click += new System.EventHandler(this._btnSelectDirectory_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this.label1, 2);
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(3, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(663, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Select a file or folder by drag and drop, right click on the movie or folder, or click on the buttons above ";
            // 
            // _groupBox
            // 
            this._groupBox.Controls.Add(this._filesGroupBox);
            this._groupBox.Controls.Add(this._langGroupBox);
            this._groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._groupBox.Location = new System.Drawing.Point(3, 75);
            this._groupBox.Name = "_groupBox";
            this._groupBox.Size = new System.Drawing.Size(328, 203);
            this._groupBox.TabIndex = 4;
            this._groupBox.TabStop = false;
            this._groupBox.Text = "&Options";
            // 
            // _filesGroupBox
            // 
            this._filesGroupBox.Controls.Add(this._checkBoxFolders);
            this._filesGroupBox.Controls.Add(this._checkBoxSubfolders);
            this._filesGroupBox.Controls.Add(this._checkBoxNewOnly);
            this._filesGroupBox.Controls.Add(this._checkBoxRename);
            this._filesGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._filesGroupBox.Location = new System.Drawing.Point(167, 16);
            this._filesGroupBox.Name = "_filesGroupBox";
            this._filesGroupBox.Size = new System.Drawing.Size(158, 184);
            this._filesGroupBox.TabIndex = 3;
            this._filesGroupBox.TabStop = false;
            this._filesGroupBox.Text = "&Files";
            // 
            // _checkBoxFolders
            // 
            this._checkBoxFolders.AutoSize = true;
            this._checkBoxFolders.Checked = global::WebUtils.Properties.Settings.Default.CreateFolders;
            this._checkBoxFolders.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::WebUtils.Properties.Settings.Default, "CreateFolders", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._checkBoxFolders.Location = new System.Drawing.Point(17, 135);
            this._checkBoxFolders.Name = "_checkBoxFolders";
            this._checkBoxFolders.Size = new System.Drawing.Size(94, 17);
            this._checkBoxFolders.TabIndex = 0;
            this._checkBoxFolders.Text = "Create &Folders";
            this._checkBoxFolders.UseVisualStyleBackColor = true;
            // 
            // _checkBoxSubfolders
            // 
            this._checkBoxSubfolders.AutoSize = true;
            this._checkBoxSubfolders.Checked = global::WebUtils.Properties.Settings.Default.SubFolders;
            this._checkBoxSubfolders.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::WebUtils.Properties.Settings.Default, "SubFolders", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._checkBoxSubfolders.Location = new System.Drawing.Point(17, 98);
            this._checkBoxSubfolders.Name = "_checkBoxSubfolders";
            this._checkBoxSubfolders.Size = new System.Drawing.Size(113, 17);
            this._checkBoxSubfolders.TabIndex = 0;
            this._checkBoxSubfolders.Text = "Search S&ubfolders";
            this._checkBoxSubfolders.UseVisualStyleBackColor = true;
            // 
            // _checkBoxNewOnly
            // 
            this._checkBoxNewOnly.AutoSize = true;
            this._checkBoxNewOnly.Checked = global::WebUtils.Properties.Settings.Default.NewFiles;
            this._checkBoxNewOnly.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::WebUtils.Properties.Settings.Default, "NewFiles", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._checkBoxNewOnly.Location = new System.Drawing.Point(17, 59);
            this._checkBoxNewOnly.Name = "_checkBoxNewOnly";
            this._checkBoxNewOnly.Size = new System.Drawing.Size(94, 17);
            this._checkBoxNewOnly.TabIndex = 0;
            this._checkBoxNewOnly.Text = "Only &new Files";
            this._checkBoxNewOnly.UseVisualStyleBackColor = true;
            // 
            // _checkBoxRename
            // 
            this._checkBoxRename.AutoSize = true;
            this._checkBoxRename.Checked = global::WebUtils.Properties.Settings.Default.Rename;
            this._checkBoxRename.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::WebUtils.Properties.Settings.Default, "Rename", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._checkBoxRename.Location = new System.Drawing.Point(17, 26);
            this._checkBoxRename.Name = "_checkBoxRename";
            this._checkBoxRename.Size = new System.Drawing.Size(142, 17);
            this._checkBoxRename.TabIndex = 0;
            this._checkBoxRename.Text = "&Insert language in  name";
            this._checkBoxRename.UseVisualStyleBackColor = true;
            // 
            // _langGroupBox
            // 
            this._langGroupBox.Controls.Add(this._radioButtonExact);
            this._langGroupBox.Controls.Add(this._radioButtonSelectedLanguage);
            this._langGroupBox.Controls.Add(this._buttonTranslate);
            this._langGroupBox.Controls.Add(this._radioButtonExistingLanguage);
            this._langGroupBox.Dock = System.Windows.Forms.DockStyle.Left;
            this._langGroupBox.Location = new System.Drawing.Point(3, 16);
            this._langGroupBox.Name = "_langGroupBox";
            this._langGroupBox.Size = new System.Drawing.Size(164, 184);
            this._langGroupBox.TabIndex = 2;
            this._langGroupBox.TabStop = false;
            this._langGroupBox.Text = "&Language Selection";
            // 
            // _radioButtonExact
            // 
            this._radioButtonExact.AutoSize = true;
            this._radioButtonExact.Location = new System.Drawing.Point(19, 26);
            this._radioButtonExact.Name = "_radioButtonExact";
            this._radioButtonExact.Size = new System.Drawing.Size(103, 17);
            this._radioButtonExact.TabIndex = 0;
            this._radioButtonExact.Text = "&Exact Language";
            this._radioButtonExact.UseVisualStyleBackColor = true;
            this._radioButtonExact.CheckedChanged += new System.EventHandler(this._radioButtonExact_CheckedChanged);
            // 
            // _radioButtonSelectedLanguage
            // 
            this._radioButtonSelectedLanguage.AutoSize = true;
            this._radioButtonSelectedLanguage.Location = new System.Drawing.Point(19, 59);
            this._radioButtonSelectedLanguage.Name = "_radioButtonSelectedLanguage";
            this._radioButtonSelectedLanguage.Size = new System.Drawing.Size(139, 17);
            this._radioButtonSelectedLanguage.TabIndex = 0;
            this._radioButtonSelectedLanguage.Text = "Any &Selected Language";
            this._radioButtonSelectedLanguage.UseVisualStyleBackColor = true;
            // 
            // _buttonTranslate
            // 
            this._buttonTranslate.Location = new System.Drawing.Point(19, 135);
            this._buttonTranslate.Name = "_buttonTranslate";
            this._buttonTranslate.Size = new System.Drawing.Size(122, 23);
            this._buttonTranslate.TabIndex = 1;
            this._buttonTranslate.Text = "&Translate Subtitle(s)";
            this._buttonTranslate.UseVisualStyleBackColor = true;
            this._buttonTranslate.Click += new System.EventHandler(this._buttonTranslate_Click);
            // 
            // _radioButtonExistingLanguage
            // 
            this._radioButtonExistingLanguage.AutoSize = true;
            this._radioButtonExistingLanguage.Location = new System.Drawing.Point(19, 98);
            this._radioButtonExistingLanguage.Name = "_radioButtonExistingLanguage";
            this._radioButtonExistingLanguage.Size = new System.Drawing.Size(133, 17);
            this._radioButtonExistingLanguage.TabIndex = 0;
            this._radioButtonExistingLanguage.Text = "&Any Existing Language";
            this._radioButtonExistingLanguage.UseVisualStyleBackColor = true;
            this._radioButtonExistingLanguage.CheckedChanged += new System.EventHandler(this._radioButtonExistingLanguage_CheckedChanged);
            // 
            // _checkedListBox
            // 
            this._checkedListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._checkedListBox.FormattingEnabled = true;
            this._checkedListBox.Location = new System.Drawing.Point(337, 75);
            this._checkedListBox.Name = "_checkedListBox";
            this._checkedListBox.Size = new System.Drawing.Size(329, 203);
            this._checkedListBox.TabIndex = 5;
            this._checkedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._checkedListBox_ItemCheck);
            // 
            // _buttonGetSubTitle
            // 
            this._buttonGetSubTitle.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._buttonGetSubTitle.AutoSize = true;
            this._buttonGetSubTitle.Location = new System.Drawing.Point(125, 284);
            this._buttonGetSubTitle.Name = "_buttonGetSubTitle";
            this._buttonGetSubTitle.Size = new System.Drawing.Size(83, 23);
            this._buttonGetSubTitle.TabIndex = 6;
            this._buttonGetSubTitle.Text = "&Get Subtitle(s)";
            this._buttonGetSubTitle.UseVisualStyleBackColor = true;
            this._buttonGetSubTitle.Click += new System.EventHandler(this._buttonGetSubTitle_Click);
            // 
            // _buttonExit
            // 
            this._buttonExit.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._buttonExit.AutoSize = true;
            this._buttonExit.Location = new System.Drawing.Point(464, 284);
            this._buttonExit.Name = "_buttonExit";
            this._buttonExit.Size = new System.Drawing.Size(75, 23);
            this._buttonExit.TabIndex = 7;
            this._buttonExit.Text = "E&xit";
            this._buttonExit.UseVisualStyleBackColor = true;
            this._buttonExit.Click += new System.EventHandler(this._buttonExit_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this._btnPlay);
            this.panel1.Controls.Add(this._txtLocation);
            this.panel1.Location = new System.Drawing.Point(0, 48);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(669, 24);
            this.panel1.TabIndex = 8;
            // 
            // _btnPlay
            // 
            this._btnPlay.AutoSize = true;
            this._btnPlay.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnPlay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._btnPlay.Dock = System.Windows.Forms.DockStyle.Right;
            this._btnPlay.Enabled = false;
            this._btnPlay.Image = ((System.Drawing.Image)(resources.GetObject("_btnPlay.Image")));
            this._btnPlay.Location = new System.Drawing.Point(631, 0);
            this._btnPlay.Margin = new System.Windows.Forms.Padding(0);
            this._btnPlay.Name = "_btnPlay";
            this._btnPlay.Size = new System.Drawing.Size(38, 24);
            this._btnPlay.TabIndex = 4;
            this._btnPlay.Text = "&Play";
            this._btnPlay.UseVisualStyleBackColor = true;
            this._btnPlay.Click += new System.EventHandler(this._buttonPlay_Click);
            // 
            // _txtLocation
            // 
            this._txtLocation.Dock = System.Windows.Forms.DockStyle.Left;
            this._txtLocation.Location = new System.Drawing.Point(0, 0);
            this._txtLocation.Margin = new System.Windows.Forms.Padding(0);
            this._txtLocation.Name = "_txtLocation";
            this._txtLocation.Size = new System.Drawing.Size(612, 20);
            this._txtLocation.TabIndex = 3;
            this._txtLocation.TextChanged += new System.EventHandler(this._txtLocation_TextChanged);
            // 
            // _backgroundWorker
            // 
            this._backgroundWorker.WorkerReportsProgress = true;
            this._backgroundWorker.WorkerSupportsCancellation = true;
            this._backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this._backgroundWorker_DoWork);
            this._backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this._backgroundWorker_ProgressChanged);
            this._backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this._backgroundWorker_RunWorkerCompleted);
            // 
            // _openFileDialog
            // 
            this._openFileDialog.FileName = "_openFileDialog";
            this._openFileDialog.Filter = "Avi files|*.avi|Matroska files|*.mkv";
            // 
            // _folderBrowserDialog
            // 
            this._folderBrowserDialog.Description = "Select the Folder with movies";
            // 
            // GetMySubtitleForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(669, 357);
            this.Controls.Add(this._tableLayoutPanel);
            this.Controls.Add(this._statusStrip);
            this.Controls.Add(this._menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this._menuStrip;
            this.Name = "GetMySubtitleForm";
            this.Text = "GetMySubtitle(s)";
            this.Load += new System.EventHandler(this.GetMySubtitleForm_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.GetMySubtitleForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.GetMySubtitleForm_DragEnter);
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this._groupBox.ResumeLayout(false);
            this._filesGroupBox.ResumeLayout(false);
            this._filesGroupBox.PerformLayout();
            this._langGroupBox.ResumeLayout(false);
            this._langGroupBox.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.StatusStrip _statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabel;
        private System.Windows.Forms.MenuStrip _menuStrip;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.Button _btnSelectFile;
        private System.Windows.Forms.Button _btnSelectDirectory;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox _groupBox;
        private System.Windows.Forms.RadioButton _radioButtonExact;
        private System.Windows.Forms.RadioButton _radioButtonExistingLanguage;
        private System.Windows.Forms.RadioButton _radioButtonSelectedLanguage;
        private System.Windows.Forms.CheckedListBox _checkedListBox;
        private System.Windows.Forms.Button _buttonTranslate;
        private System.Windows.Forms.Button _buttonGetSubTitle;
        private System.Windows.Forms.Button _buttonExit;
        private System.ComponentModel.BackgroundWorker _backgroundWorker;
        private System.Windows.Forms.OpenFileDialog _openFileDialog;
        private System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button _btnPlay;
        private System.Windows.Forms.GroupBox _filesGroupBox;
        private System.Windows.Forms.CheckBox _checkBoxSubfolders;
        private System.Windows.Forms.CheckBox _checkBoxNewOnly;
        private System.Windows.Forms.CheckBox _checkBoxRename;
        private System.Windows.Forms.GroupBox _langGroupBox;
        private System.Windows.Forms.CheckBox _checkBoxFolders;
        internal System.Windows.Forms.TextBox _txtLocation;
    }
}

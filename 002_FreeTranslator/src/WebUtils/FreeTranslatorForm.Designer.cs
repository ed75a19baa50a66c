namespace WebUtils
{
    partial class FreeTranslatorForm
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
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._btnOpen = new System.Windows.Forms.ToolStripButton();
            this._lblFrom = new System.Windows.Forms.ToolStripLabel();
            this._cbxFrom = new System.Windows.Forms.ToolStripComboBox();
            this._lblTo = new System.Windows.Forms.ToolStripLabel();
            this._cbxTo = new System.Windows.Forms.ToolStripComboBox();
            this._btnTranslate = new System.Windows.Forms.ToolStripButton();
            this._btnDictionary = new System.Windows.Forms.ToolStripButton();
            this._ckbCalcAccuracy = new System.Windows.Forms.CheckBox();
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._rtbSource = new WebUtils.CustomRichTextBox();
            this._rtbTranslation = new WebUtils.CustomRichTextBox();
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this._lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this._lblAccuracy = new System.Windows.Forms.ToolStripStatusLabel();
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._toolStrip.SuspendLayout();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._statusStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // _toolStrip
            //
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnOpen,
            this._lblFrom,
            this._cbxFrom,
            this._lblTo,
            this._cbxTo,
            this._btnTranslate,
            this._btnDictionary,
            new System.Windows.Forms.ToolStripControlHost(this._ckbCalcAccuracy)});
            this._toolStrip.Name = "_toolStrip";
            this._btnOpen.Text = "&Open...";
            this._btnOpen.Click += new System.EventHandler(this._btnOpen_Click);
            this._lblFrom.Text = "From:";
            this._cbxFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbxFrom.Name = "_cbxFrom";
            this._cbxFrom.Size = new System.Drawing.Size(160, 23);
            this._lblTo.Text = "To:";
            this._cbxTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbxTo.Name = "_cbxTo";
            this._cbxTo.Size = new System.Drawing.Size(160, 23);
            this._btnTranslate.Text = "&Translate";
            this._btnTranslate.Name = "_btnTranslate";
            this._btnTranslate.Click += new System.EventHandler(this._btnTranslate_Click);
            this._btnDictionary.Text = "&Dictionary...";
            this._btnDictionary.Name = "_btnDictionary";
            this._btnDictionary.Click += new System.EventHandler(this._btnDictionary_Click);
            this._ckbCalcAccuracy.Text = "Calculate accuracy";
            this._ckbCalcAccuracy.Name = "_ckbCalcAccuracy";
            this._ckbCalcAccuracy.Size = new System.Drawing.Size(180, 22);
            //
            // _splitContainer
            //
            this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Panel1.Controls.Add(this._rtbSource);
            this._splitContainer.Panel2.Controls.Add(this._rtbTranslation);
            this._splitContainer.Size = new System.Drawing.Size(880, 500);
            this._splitContainer.SplitterDistance = 440;
            this._rtbSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this._rtbSource.Name = "_rtbSource";
            this._rtbTranslation.Dock = System.Windows.Forms.DockStyle.Fill;
            this._rtbTranslation.Name = "_rtbTranslation";
            //
            // _statusStrip
            //
            this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._lblStatus,
            this._lblAccuracy});
            this._statusStrip.Name = "_statusStrip";
            this._lblStatus.Spring = true;
            this._lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // FreeTranslatorForm
            //
            this.ClientSize = new System.Drawing.Size(880, 561);
            this.Controls.Add(this._splitContainer);
            this.Controls.Add(this._statusStrip);
            this.Controls.Add(this._toolStrip);
            this.Name = "FreeTranslatorForm";
            this.Text = "Free Language Translator";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            this._splitContainer.ResumeLayout(false);
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _btnOpen;
        private System.Windows.Forms.ToolStripLabel _lblFrom;
        internal System.Windows.Forms.ToolStripComboBox _cbxFrom;
        private System.Windows.Forms.ToolStripLabel _lblTo;
        internal System.Windows.Forms.ToolStripComboBox _cbxTo;
        internal System.Windows.Forms.ToolStripButton _btnTranslate;
        internal System.Windows.Forms.ToolStripButton _btnDictionary;
        internal System.Windows.Forms.CheckBox _ckbCalcAccuracy;
        private System.Windows.Forms.SplitContainer _splitContainer;
        internal WebUtils.CustomRichTextBox _rtbSource;
        internal WebUtils.CustomRichTextBox _rtbTranslation;
        private System.Windows.Forms.StatusStrip _statusStrip;
        internal System.Windows.Forms.ToolStripStatusLabel _lblStatus;
        internal System.Windows.Forms.ToolStripStatusLabel _lblAccuracy;
        private System.Windows.Forms.OpenFileDialog _openFileDialog;
    }
}

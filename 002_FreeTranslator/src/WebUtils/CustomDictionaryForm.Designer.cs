using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WebUtils {
    public partial class CustomDictionaryForm : Form {
    	
    	private IContainer components = null;
    	private TabControl _tabControl;
    	private TabPage _addEntryTabPage;
    	private TabPage _translationTabPage;
    	private TabPage _reverseTranslationTabPage;
    	private CheckBox _ckbAddReverse;
    	private DataGridView dataGridView1;
    	private DataGridView dataGridView2;
    	private DataGridView _dataGridViewTranslation;
    	private DataGridView _dataGridViewReverseTranslation;
    	private Button _btnAddTranslation;
    	private CheckBox _ckbIgnoreCase;
    	private TextBox _txtTranslated;
    	private Label _lblCorrected;
    	private TextBox _txtCorrected;
    	private Label _lblTranslated;
    	private Button _btnDelete;
    	private Button _btnDelete2;
    	
    	protected override void Dispose(bool disposing) {
    		if (disposing && (components!= null)) {
    			components.Dispose();
    		}
    		base.Dispose(disposing);
    	}
    	
    	
    	
    	private void InitializeComponent() {
    		ComponentResourceManager resources=new ComponentResourceManager(typeof(CustomDictionaryForm));
    		this._tabControl=new TabControl();
    		this._addEntryTabPage=new TabPage();
    		this._ckbAddReverse=new CheckBox();
    		this._btnAddTranslation=new Button();
    		this._ckbIgnoreCase=new CheckBox();
    		this._txtTranslated=new TextBox();
    		this._lblCorrected=new Label();
    		this._txtCorrected=new TextBox();
    		this._lblTranslated=new Label();
    		this._translationTabPage=new TabPage();
    		this._btnDelete=new Button();
    		this._dataGridViewTranslation=new DataGridView();
    		this.dataGridView1=new DataGridView();
    		this._reverseTranslationTabPage=new TabPage();
    		this._btnDelete2=new Button();
    		this._dataGridViewReverseTranslation=new DataGridView();
    		this.dataGridView2=new DataGridView();
    		this._tabControl.SuspendLayout();
    		this._addEntryTabPage.SuspendLayout();
    		this._translationTabPage.SuspendLayout();
    		((ISupportInitialize)(this._dataGridViewTranslation)).BeginInit();
    		((ISupportInitialize)(this.dataGridView1)).BeginInit();
    		this._reverseTranslationTabPage.SuspendLayout();
    		((ISupportInitialize)(this._dataGridViewReverseTranslation)).BeginInit();
    		((ISupportInitialize)(this.dataGridView2)).BeginInit();
    		this.SuspendLayout();
    		// 
    		// _tabControl
    		// 
    		this._tabControl.Controls.Add(this._addEntryTabPage);
    		this._tabControl.Controls.Add(this._translationTabPage);
    		this._tabControl.Controls.Add(this._reverseTranslationTabPage);
    		this._tabControl.Dock=DockStyle.Fill;
    		this._tabControl.Location=new System.Drawing.Point(0, 0);
    		this._tabControl.Name="_tabControl";
    		this._tabControl.SelectedIndex=0;
    		this._tabControl.Size=new System.Drawing.Size(398, 265);
    		this._tabControl.TabIndex=0;
    		this._tabControl.Selected+=new TabControlEventHandler(this.tabControl1_Selected);
    		// 
    		// _addEntryTabPage
    		// 
    		this._addEntryTabPage.Controls.Add(this._ckbAddReverse);
    		this._addEntryTabPage.Controls.Add(this._btnAddTranslation);
    		this._addEntryTabPage.Controls.Add(this._ckbIgnoreCase);
    		this._addEntryTabPage.Controls.Add(this._txtTranslated);
    		this._addEntryTabPage.Controls.Add(this._lblCorrected);
    		this._addEntryTabPage.Controls.Add(this._txtCorrected);
    		this._addEntryTabPage.Controls.Add(this._lblTranslated);
    		this._addEntryTabPage.Location=new System.Drawing.Point(4, 22);
    		this._addEntryTabPage.Name="_addEntryTabPage";
    		this._addEntryTabPage.Padding=new Padding(3);
    		this._addEntryTabPage.Size=new System.Drawing.Size(390, 239);
    		this._addEntryTabPage.TabIndex=0;
    		this._addEntryTabPage.Text="Add Entry";
    		this._addEntryTabPage.UseVisualStyleBackColor=true;
    		// 
    		// _ckbAddReverse
    		// 
    		this._ckbAddReverse.AutoSize=true;
    		this._ckbAddReverse.Checked=true;
    		this._ckbAddReverse.CheckState=CheckState.Checked;
    		this._ckbAddReverse.Location=new System.Drawing.Point(11, 174);
    		this._ckbAddReverse.Name="_ckbAddReverse";
    		this._ckbAddReverse.Size=new System.Drawing.Size(168, 17);
    		this._ckbAddReverse.TabIndex=2;
    		this._ckbAddReverse.Text="Update reverse translation too";
    		this._ckbAddReverse.UseVisualStyleBackColor=true;
    		// 
    		// _btnAddTranslation
    		// 
    		this._btnAddTranslation.Enabled=false;
    		this._btnAddTranslation.Location=new System.Drawing.Point(136, 197);
    		this._btnAddTranslation.Name="_btnAddTranslation";
    		this._btnAddTranslation.Size=new System.Drawing.Size(122, 23);
    		this._btnAddTranslation.TabIndex=3;
    		this._btnAddTranslation.Text="&AddTranslation";
    		this._btnAddTranslation.UseVisualStyleBackColor=true;
    		this._btnAddTranslation.Click+=new EventHandler(this._btnAddTranslation_Click);
    		// 
    		// _ckbIgnoreCase
    		// 
    		this._ckbIgnoreCase.AutoSize=true;
    		this._ckbIgnoreCase.Checked=true;
    		this._ckbIgnoreCase.CheckState=CheckState.Checked;
    		this._ckbIgnoreCase.Location=new System.Drawing.Point(11, 201);
    		this._ckbIgnoreCase.Name="_ckbIgnoreCase";
    		this._ckbIgnoreCase.Size=new System.Drawing.Size(83, 17);
    		this._ckbIgnoreCase.TabIndex=2;
    		this._ckbIgnoreCase.Text="Ignore Case";
    		this._ckbIgnoreCase.UseVisualStyleBackColor=true;
    		// 
    		// _txtTranslated
    		// 
    		this._txtTranslated.Location=new System.Drawing.Point(11, 35);
    		this._txtTranslated.Name="_txtTranslated";
    		this._txtTranslated.Size=new System.Drawing.Size(247, 20);
    		this._txtTranslated.TabIndex=1;
    		this._txtTranslated.TextChanged+=new EventHandler(this._txtDesired_TextChanged);
    		// 
    		// _lblCorrected
    		// 
    		this._lblCorrected.AutoSize=true;
    		this._lblCorrected.Location=new System.Drawing.Point(8, 80);
    		this._lblCorrected.Name="_lblCorrected";
    		this._lblCorrected.Size=new System.Drawing.Size(89, 13);
    		this._lblCorrected.TabIndex=0;
    		this._lblCorrected.Text="Corrected Result:";
    		// 
    		// _txtCorrected
    		// 
    		this._txtCorrected.Location=new System.Drawing.Point(11, 106);
    		this._txtCorrected.Name="_txtCorrected";
    		this._txtCorrected.Size=new System.Drawing.Size(247, 20);
    		this._txtCorrected.TabIndex=1;
    		this._txtCorrected.TextChanged+=new EventHandler(this._txtDesired_TextChanged);
    		// 
    		// _lblTranslated
    		// 
    		this._lblTranslated.AutoSize=true;
    		this._lblTranslated.Location=new System.Drawing.Point(8, 19);
    		this._lblTranslated.Name="_lblTranslated";
    		this._lblTranslated.Size=new System.Drawing.Size(60, 13);
    		this._lblTranslated.TabIndex=0;
    		this._lblTranslated.Text="Translated:";
    		// 
    		// _translationTabPage
    		// 
    		this._translationTabPage.Controls.Add(this._btnDelete);
    		this._translationTabPage.Controls.Add(this._dataGridViewTranslation);
    		this._translationTabPage.Controls.Add(this.dataGridView1);
    		this._translationTabPage.Location=new System.Drawing.Point(4, 22);
    		this._translationTabPage.Name="_translationTabPage";
    		this._translationTabPage.Padding=new Padding(3);
    		this._translationTabPage.Size=new System.Drawing.Size(390, 239);
    		this._translationTabPage.TabIndex=1;
    		this._translationTabPage.Text="tabPage2";
    		this._translationTabPage.UseVisualStyleBackColor=true;
    		// 
    		// _btnDelete
    		// 
    		this._btnDelete.Dock=DockStyle.Bottom;
    		this._btnDelete.Location=new System.Drawing.Point(3, 213);
    		this._btnDelete.Name="_btnDelete";
    		this._btnDelete.Size=new System.Drawing.Size(384, 23);
    		this._btnDelete.TabIndex=2;
    		this._btnDelete.Text="&Delete";
    		this._btnDelete.UseVisualStyleBackColor=true;
    		this._btnDelete.Click+=new EventHandler(this._btnDelete_Click);
    		// 
    		// _dataGridViewTranslation
    		// 
    		this._dataGridViewTranslation.AllowUserToAddRows=false;
    		this._dataGridViewTranslation.AutoSizeColumnsMode=DataGridViewAutoSizeColumnsMode.DisplayedCells;
    		this._dataGridViewTranslation.ColumnHeadersHeightSizeMode=DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    		this._dataGridViewTranslation.Dock=DockStyle.Fill;
    		this._dataGridViewTranslation.EditMode=DataGridViewEditMode.EditProgrammatically;
    		this._dataGridViewTranslation.Location=new System.Drawing.Point(3, 3);
    		this._dataGridViewTranslation.MultiSelect=false;
    		this._dataGridViewTranslation.Name="_dataGridViewTranslation";
    		this._dataGridViewTranslation.SelectionMode=DataGridViewSelectionMode.FullRowSelect;
    		this._dataGridViewTranslation.Size=new System.Drawing.Size(384, 233);
    		this._dataGridViewTranslation.TabIndex=1;
    		this._dataGridViewTranslation.UserDeletingRow+=new DataGridViewRowCancelEventHandler(this.UserDeletingRow);
    		// 
    		// dataGridView1
    		// 
    		this.dataGridView1.ColumnHeadersHeightSizeMode=DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    		this.dataGridView1.Dock=DockStyle.Fill;
    		this.dataGridView1.Location=new System.Drawing.Point(3, 3);
    		this.dataGridView1.Name="dataGridView1";
    		this.dataGridView1.Size=new System.Drawing.Size(384, 233);
    		this.dataGridView1.TabIndex=0;
    		// 
    		// _reverseTranslationTabPage
    		// 
    		this._reverseTranslationTabPage.Controls.Add(this._btnDelete2);
    		this._reverseTranslationTabPage.Controls.Add(this._dataGridViewReverseTranslation);
    		this._reverseTranslationTabPage.Controls.Add(this.dataGridView2);
    		this._reverseTranslationTabPage.Location=new System.Drawing.Point(4, 22);
    		this._reverseTranslationTabPage.Name="_reverseTranslationTabPage";
    		this._reverseTranslationTabPage.Padding=new Padding(3);
    		this._reverseTranslationTabPage.Size=new System.Drawing.Size(390, 239);
    		this._reverseTranslationTabPage.TabIndex=2;
    		this._reverseTranslationTabPage.Text="tabPage3";
    		this._reverseTranslationTabPage.UseVisualStyleBackColor=true;
    		// 
    		// _btnDelete2
    		// 
    		this._btnDelete2.Dock=DockStyle.Bottom;
    		this._btnDelete2.Location=new System.Drawing.Point(3, 213);
    		this._btnDelete2.Name="_btnDelete2";
    		this._btnDelete2.Size=new System.Drawing.Size(384, 23);
    		this._btnDelete2.TabIndex=2;
    		this._btnDelete2.Text="&Delete";
    		this._btnDelete2.UseVisualStyleBackColor=true;
    		this._btnDelete2.Click+=new EventHandler(this._btnDelete2_Click);
    		// 
    		// _dataGridViewReverseTranslation
    		// 
    		this._dataGridViewReverseTranslation.AllowUserToAddRows=false;
    		this._dataGridViewReverseTranslation.AutoSizeColumnsMode=DataGridViewAutoSizeColumnsMode.AllCells;
    		this._dataGridViewReverseTranslation.ColumnHeadersHeightSizeMode=DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    		this._dataGridViewReverseTranslation.Dock=DockStyle.Fill;
    		this._dataGridViewReverseTranslation.EditMode=DataGridViewEditMode.EditProgrammatically;
    		this._dataGridViewReverseTranslation.Location=new System.Drawing.Point(3, 3);
    		this._dataGridViewReverseTranslation.MultiSelect=false;
    		this._dataGridViewReverseTranslation.Name="_dataGridViewReverseTranslation";
    		this._dataGridViewReverseTranslation.ReadOnly=true;
    		this._dataGridViewReverseTranslation.SelectionMode=DataGridViewSelectionMode.FullRowSelect;
    		this._dataGridViewReverseTranslation.Size=new System.Drawing.Size(384, 233);
    		this._dataGridViewReverseTranslation.TabIndex=1;
    		this._dataGridViewReverseTranslation.UserDeletingRow+=new DataGridViewRowCancelEventHandler(this.UserDeletingRow);
    		// 
    		// dataGridView2
    		// 
    		this.dataGridView2.ColumnHeadersHeightSizeMode=DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    		this.dataGridView2.Dock=DockStyle.Fill;
    		this.dataGridView2.Location=new System.Drawing.Point(3, 3);
    		this.dataGridView2.Name="dataGridView2";
    		this.dataGridView2.Size=new System.Drawing.Size(384, 233);
    		this.dataGridView2.TabIndex=0;
    		// 
    		// CustomDictionaryForm
    		// 
    		this.AutoScaleDimensions=new System.Drawing.SizeF(6F, 13F);
    		this.AutoScaleMode=AutoScaleMode.Font;
    		this.ClientSize=new System.Drawing.Size(398, 265);
    		this.Controls.Add(this._tabControl);
    		this.Icon=((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
    		this.Name="CustomDictionaryForm";
    		this.ShowInTaskbar=false;
    		this.Text="CustomDictionaryForm";
    		this.Activated+=new EventHandler(this.CustomDictionaryForm_Activated);
    		this._tabControl.ResumeLayout(false);
    		this._addEntryTabPage.ResumeLayout(false);
    		this._addEntryTabPage.PerformLayout();
    		this._translationTabPage.ResumeLayout(false);
    		((ISupportInitialize)(this._dataGridViewTranslation)).EndInit();
    		((ISupportInitialize)(this.dataGridView1)).EndInit();
    		this._reverseTranslationTabPage.ResumeLayout(false);
    		((ISupportInitialize)(this._dataGridViewReverseTranslation)).EndInit();
    		((ISupportInitialize)(this.dataGridView2)).EndInit();
    		this.ResumeLayout(false);
    	}
    }
}

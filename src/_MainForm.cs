/*
 * A Windows form that converts a packed template file (.stp) to another language. Browse starts a
 * worker thread behind a modal ProgressDialog. That thread runs EXTRACT.EXE to unpack the file
 * into a time-named folder beside the program, loads manifest.xml into XmlManifest and lists the
 * captions of one element's child entries. The user types translations into an edit box laid over
 * the list's second column. Create starts a second worker that writes the captions back through
 * attribute nodes kept in _ToolbarList, swaps the old culture name, LCID and page direction for
 * the chosen ones, and repacks the folder with CABARC.EXE.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Threading;
using System.Globalization;
using System.Runtime.InteropServices;
using LanraNor.Utilities;
using LanraNor.Utilities.About;
using LanraNor.Utilities.IO;

namespace SPSTemplateLanguageConverter
{
	public class _MainForm : System.Windows.Forms.Form
	{
		#region Variables
		private System.Windows.Forms.OpenFileDialog _openFileDialog;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button _BrowseButton;
		private System.Windows.Forms.TextBox _TemplateFileNameTextBox;
		private System.Windows.Forms.TextBox _CultureShortNameTextBox;
		internal System.Windows.Forms.TextBox _CultureNameTextBox;
		private System.Windows.Forms.ComboBox _CultureShortNamesComboBox;
		private System.Windows.Forms.ComboBox _CultureListNameComboBox;
		internal System.Windows.Forms.Button _DisplayListCulture;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		/// <summary>
		/// Holds the unpacked manifest from loading until Create; ProcessManifest edits and saves
		/// this same document, so a new Browse replaces what Create will write.
		/// </summary>
		private XmlDocument XmlManifest = new XmlDocument();
		private string XmlManifestPath=string.Empty;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox _PageDirectioncomboBox;
		internal System.Windows.Forms.Button button1;
		private System.Windows.Forms.TextBox _PageDirectiontextBox;
		private System.Windows.Forms.TextBox _EditItemTextBox;
		private SPSTemplateLanguageConverter.ListViewEdit _MaintoolbarLinksListView;
		private System.Windows.Forms.Label _MainToolbarLinkslabel;
		private System.Windows.Forms.GroupBox _SiteLanguagePropertiesgroupBox;
		/// <summary>
		/// Unpack folder under the startup folder, named from the current time in _MainForm_Load;
		/// it is deleted before each extraction and when the form closes.
		/// </summary>
		string _TemplateFolder=string.Empty;
		/// <summary>
		/// Target culture, overwritten whenever a language is picked from the list.
		/// </summary>
		int _SelectedLCID=1033;
		string _SelectedLanguageName ="en-us";
		/// <summary>
		/// Lowercase direction, "ltr" or "rtl", written into the default page; it follows the
		/// direction combo box.
		/// </summary>
		string _SelectedDIR ="ltr";
		/// <summary>
		/// The row whose translation is open in the edit box, or null when no edit is open; its
		/// second column receives the box text when the edit is committed.
		/// </summary>
		System.Windows.Forms.ListViewItem _PreviouslySelectedItem = null;
		/// <summary>
		/// Maps a list view row index to the Name attribute node of the manifest entry shown on
		/// that row, so each translation can be written straight into the document.
		/// </summary>
		Hashtable _ToolbarList = new Hashtable();
		ProgressDialog _ProgressDialog = null;
		Thread _oCreatorThread = null;
		/// <summary>
		/// Set by the worker in LoadSelectedFile when at least one caption row was added, and read
		/// on the form's thread after the progress dialog returns.
		/// </summary>
		bool _ResizeDialog = false;
		System.Windows.Forms.Button _Createbutton;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderKey;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.ComponentModel.Container components = null;

		#endregion

		#region Init

		public _MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Making the list view the edit box's parent puts the box in the list's coordinates,
			// which PositionTextBox relies on when it copies GetItemRect values.
			_MaintoolbarLinksListView.MainFormParent = this;
			_EditItemTextBox.Parent = _MaintoolbarLinksListView;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(_MainForm));
			this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.label1 = new System.Windows.Forms.Label();
			this._TemplateFileNameTextBox = new System.Windows.Forms.TextBox();
			this._BrowseButton = new System.Windows.Forms.Button();
			this._CultureShortNameTextBox = new System.Windows.Forms.TextBox();
			this._CultureNameTextBox = new System.Windows.Forms.TextBox();
			this._CultureShortNamesComboBox = new System.Windows.Forms.ComboBox();
			this._CultureListNameComboBox = new System.Windows.Forms.ComboBox();
			this._DisplayListCulture = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.label2 = new System.Windows.Forms.Label();
			this._PageDirectioncomboBox = new System.Windows.Forms.ComboBox();
			this._PageDirectiontextBox = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this._EditItemTextBox = new System.Windows.Forms.TextBox();
			this._MaintoolbarLinksListView = new SPSTemplateLanguageConverter.ListViewEdit();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderKey = new System.Windows.Forms.ColumnHeader();
			this._MainToolbarLinkslabel = new System.Windows.Forms.Label();
			this._SiteLanguagePropertiesgroupBox = new System.Windows.Forms.GroupBox();
			this._Createbutton = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this._SiteLanguagePropertiesgroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _openFileDialog
			// 
			this._openFileDialog.Filter = "Template files|*.stp|All files|*.*";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Template File:";
			// 
			// _TemplateFileNameTextBox
			// 
			this._TemplateFileNameTextBox.BackColor = System.Drawing.SystemColors.Window;
			this._TemplateFileNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._TemplateFileNameTextBox.Location = new System.Drawing.Point(104, 16);
			this._TemplateFileNameTextBox.Name = "_TemplateFileNameTextBox";
			this._TemplateFileNameTextBox.ReadOnly = true;
			this._TemplateFileNameTextBox.Size = new System.Drawing.Size(360, 20);
			this._TemplateFileNameTextBox.TabIndex = 1;
			this._TemplateFileNameTextBox.Text = "";
			// 
			// _BrowseButton
			// 
			this._BrowseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._BrowseButton.Location = new System.Drawing.Point(472, 16);
			this._BrowseButton.Name = "_BrowseButton";
			this._BrowseButton.Size = new System.Drawing.Size(96, 23);
			this._BrowseButton.TabIndex = 2;
			this._BrowseButton.Text = "Browse...";
			this._BrowseButton.Click += new System.EventHandler(this._BrowseButton_Click);
			// 
			// _CultureShortNameTextBox
			// 
			this._CultureShortNameTextBox.BackColor = System.Drawing.SystemColors.HighlightText;
			this._CultureShortNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._CultureShortNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(204)));
			this._CultureShortNameTextBox.Location = new System.Drawing.Point(336, 40);
			this._CultureShortNameTextBox.Name = "_CultureShortNameTextBox";
			this._CultureShortNameTextBox.ReadOnly = true;
			this._CultureShortNameTextBox.Size = new System.Drawing.Size(40, 21);
			this._CultureShortNameTextBox.TabIndex = 50;
			this._CultureShortNameTextBox.Text = "";
			// 
			// _CultureNameTextBox
			// 
			this._CultureNameTextBox.BackColor = System.Drawing.SystemColors.HighlightText;
			this._CultureNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._CultureNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(204)));
			this._CultureNameTextBox.Location = new System.Drawing.Point(104, 40);
			this._CultureNameTextBox.Name = "_CultureNameTextBox";
			this._CultureNameTextBox.ReadOnly = true;
			this._CultureNameTextBox.Size = new System.Drawing.Size(232, 21);
			this._CultureNameTextBox.TabIndex = 48;
			this._CultureNameTextBox.Text = "";
			// 
			// _CultureShortNamesComboBox
			// 
			this._CultureShortNamesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._CultureShortNamesComboBox.DropDownWidth = 100;
			this._CultureShortNamesComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this._CultureShortNamesComboBox.Location = new System.Drawing.Point(344, 40);
			this._CultureShortNamesComboBox.Name = "_CultureShortNamesComboBox";
			this._CultureShortNamesComboBox.Size = new System.Drawing.Size(32, 21);
			this._CultureShortNamesComboBox.TabIndex = 49;
			// 
			// _CultureListNameComboBox
			// 
			this._CultureListNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._CultureListNameComboBox.DropDownWidth = 300;
			this._CultureListNameComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this._CultureListNameComboBox.Location = new System.Drawing.Point(104, 40);
			this._CultureListNameComboBox.MaxDropDownItems = 20;
			this._CultureListNameComboBox.Name = "_CultureListNameComboBox";
			this._CultureListNameComboBox.Size = new System.Drawing.Size(64, 21);
			this._CultureListNameComboBox.TabIndex = 47;
			this._CultureListNameComboBox.SelectedIndexChanged += new System.EventHandler(this._CultureListNameComboBox_SelectedIndexChanged);
			// 
			// _DisplayListCulture
			// 
			this._DisplayListCulture.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this._DisplayListCulture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._DisplayListCulture.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this._DisplayListCulture.Image = ((System.Drawing.Image)(resources.GetObject("_DisplayListCulture.Image")));
			this._DisplayListCulture.Location = new System.Drawing.Point(376, 40);
			this._DisplayListCulture.Name = "_DisplayListCulture";
			this._DisplayListCulture.Size = new System.Drawing.Size(16, 21);
			this._DisplayListCulture.TabIndex = 46;
			this._DisplayListCulture.Click += new System.EventHandler(this._DisplayListCulture_Click);
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.label3.Location = new System.Drawing.Point(8, 40);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(104, 16);
			this.label3.TabIndex = 45;
			this.label3.Text = "Select Language:";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem2});
			this.menuItem1.Text = "&Help";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "About LanraNor SharePoint Template Language Converter";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.label2.Location = new System.Drawing.Point(10, 27);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(136, 16);
			this.label2.TabIndex = 51;
			this.label2.Text = "Default Page Direction:";
			// 
			// _PageDirectioncomboBox
			// 
			this._PageDirectioncomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._PageDirectioncomboBox.Items.AddRange(new object[] {
																		"LTR",
																		"RTL"});
			this._PageDirectioncomboBox.Location = new System.Drawing.Point(152, 24);
			this._PageDirectioncomboBox.Name = "_PageDirectioncomboBox";
			this._PageDirectioncomboBox.Size = new System.Drawing.Size(40, 21);
			this._PageDirectioncomboBox.TabIndex = 52;
			this._PageDirectioncomboBox.SelectedIndexChanged += new System.EventHandler(this._PageDirectioncomboBox_SelectedIndexChanged);
			// 
			// _PageDirectiontextBox
			// 
			this._PageDirectiontextBox.BackColor = System.Drawing.SystemColors.HighlightText;
			this._PageDirectiontextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._PageDirectiontextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(204)));
			this._PageDirectiontextBox.Location = new System.Drawing.Point(136, 24);
			this._PageDirectiontextBox.Name = "_PageDirectiontextBox";
			this._PageDirectiontextBox.ReadOnly = true;
			this._PageDirectiontextBox.Size = new System.Drawing.Size(56, 21);
			this._PageDirectiontextBox.TabIndex = 54;
			this._PageDirectiontextBox.Text = "";
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
			this.button1.Location = new System.Drawing.Point(192, 24);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(16, 21);
			this.button1.TabIndex = 53;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// _EditItemTextBox
			// 
			this._EditItemTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._EditItemTextBox.Location = new System.Drawing.Point(392, 136);
			this._EditItemTextBox.Name = "_EditItemTextBox";
			this._EditItemTextBox.Size = new System.Drawing.Size(112, 20);
			this._EditItemTextBox.TabIndex = 56;
			this._EditItemTextBox.Text = "";
			this._EditItemTextBox.Visible = false;
			this._EditItemTextBox.TextChanged += new System.EventHandler(this._EditItemTextBox_TextChanged);
			this._EditItemTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this._EditItemTextBox_KeyUp);
			// 
			// _MaintoolbarLinksListView
			// 
			this._MaintoolbarLinksListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this._MaintoolbarLinksListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._MaintoolbarLinksListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																										 this.columnHeaderName,
																										 this.columnHeaderKey});
			this._MaintoolbarLinksListView.FullRowSelect = true;
			this._MaintoolbarLinksListView.GridLines = true;
			this._MaintoolbarLinksListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._MaintoolbarLinksListView.HideSelection = false;
			this._MaintoolbarLinksListView.Location = new System.Drawing.Point(8, 72);
			this._MaintoolbarLinksListView.MultiSelect = false;
			this._MaintoolbarLinksListView.Name = "_MaintoolbarLinksListView";
			this._MaintoolbarLinksListView.Size = new System.Drawing.Size(544, 168);
			this._MaintoolbarLinksListView.TabIndex = 55;
			this._MaintoolbarLinksListView.View = System.Windows.Forms.View.Details;
			this._MaintoolbarLinksListView.Resize += new System.EventHandler(this._MaintoolbarLinksListView_Resize);
			this._MaintoolbarLinksListView.SelectedIndexChanged += new System.EventHandler(this._MaintoolbarLinksListView_SelectedIndexChanged);
			this._MaintoolbarLinksListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this._MaintoolbarLinksListView_MouseUp);
			this._MaintoolbarLinksListView.Enter += new System.EventHandler(this._MaintoolbarLinksListView_Enter);
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "Source Text";
			this.columnHeaderName.Width = 254;
			// 
			// columnHeaderKey
			// 
			this.columnHeaderKey.Text = "Translated Text";
			this.columnHeaderKey.Width = 269;
			// 
			// _MainToolbarLinkslabel
			// 
			this._MainToolbarLinkslabel.Location = new System.Drawing.Point(10, 56);
			this._MainToolbarLinkslabel.Name = "_MainToolbarLinkslabel";
			this._MainToolbarLinkslabel.Size = new System.Drawing.Size(152, 16);
			this._MainToolbarLinkslabel.TabIndex = 57;
			this._MainToolbarLinkslabel.Text = "Main Toolbar Item Captions:";
			// 
			// _SiteLanguagePropertiesgroupBox
			// 
			this._SiteLanguagePropertiesgroupBox.Controls.Add(this._PageDirectiontextBox);
			this._SiteLanguagePropertiesgroupBox.Controls.Add(this.label2);
			this._SiteLanguagePropertiesgroupBox.Controls.Add(this._PageDirectioncomboBox);
			this._SiteLanguagePropertiesgroupBox.Controls.Add(this.button1);
			this._SiteLanguagePropertiesgroupBox.Controls.Add(this._EditItemTextBox);
			this._SiteLanguagePropertiesgroupBox.Controls.Add(this._MaintoolbarLinksListView);
			this._SiteLanguagePropertiesgroupBox.Controls.Add(this._MainToolbarLinkslabel);
			this._SiteLanguagePropertiesgroupBox.Location = new System.Drawing.Point(8, 80);
			this._SiteLanguagePropertiesgroupBox.Name = "_SiteLanguagePropertiesgroupBox";
			this._SiteLanguagePropertiesgroupBox.Size = new System.Drawing.Size(560, 248);
			this._SiteLanguagePropertiesgroupBox.TabIndex = 58;
			this._SiteLanguagePropertiesgroupBox.TabStop = false;
			this._SiteLanguagePropertiesgroupBox.Text = "Site Language Properties";
			this._SiteLanguagePropertiesgroupBox.Visible = false;
			// 
			// _Createbutton
			// 
			this._Createbutton.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this._Createbutton.Enabled = false;
			this._Createbutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._Createbutton.Location = new System.Drawing.Point(368, 88);
			this._Createbutton.Name = "_Createbutton";
			this._Createbutton.Size = new System.Drawing.Size(96, 23);
			this._Createbutton.TabIndex = 59;
			this._Createbutton.Text = "C&reate";
			this._Createbutton.Click += new System.EventHandler(this._Createbutton_Click);
			// 
			// button3
			// 
			this.button3.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button3.Location = new System.Drawing.Point(472, 88);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(96, 23);
			this.button3.TabIndex = 60;
			this.button3.Text = "&Cancel";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// linkLabel1
			// 
			this.linkLabel1.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(204)));
			this.linkLabel1.Location = new System.Drawing.Point(16, 88);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(147, 17);
			this.linkLabel1.TabIndex = 61;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "http://www.LanraNor.example";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// _MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(576, 115);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.button3);
			this.Controls.Add(this._Createbutton);
			this.Controls.Add(this._SiteLanguagePropertiesgroupBox);
			this.Controls.Add(this._CultureShortNameTextBox);
			this.Controls.Add(this._CultureNameTextBox);
			this.Controls.Add(this._CultureShortNamesComboBox);
			this.Controls.Add(this._CultureListNameComboBox);
			this.Controls.Add(this._DisplayListCulture);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._BrowseButton);
			this.Controls.Add(this._TemplateFileNameTextBox);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "_MainForm";
			this.Text = "LanraNor SharePoint Template Language Converter";
			this.Closing += new System.ComponentModel.CancelEventHandler(this._MainForm_Closing);
			this.Load += new System.EventHandler(this._MainForm_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this._MainForm_MouseUp);
			this.Enter += new System.EventHandler(this._MainForm_Enter);
			this._SiteLanguagePropertiesgroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Windows Forms and the common file dialog need a single-threaded apartment on the main
		/// thread.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new _MainForm());
		}
		#endregion

		#region Buttons Events

		private void _BrowseButton_Click(object sender, System.EventArgs e)
		{
			DialogResult oResponse = _openFileDialog.ShowDialog(this);
			if(oResponse == DialogResult.Cancel)
				return;
			_TemplateFileNameTextBox.Text = _openFileDialog.FileName;
			
			// Reset before loading, so a file that yields no caption rows hides the language
			// properties.
			_ResizeDialog = false;

			// The progress dialog is made before the worker thread starts, so the worker always
			// closes this dialog. The worker closes it when it finishes, so ShowDialog blocks until
			// loading is done, and _ResizeDialog can be read safely afterwards.
			_ProgressDialog = new ProgressDialog();
			_ProgressDialog.ScrollingText = "Loading selected template file...";
			_oCreatorThread = new Thread(new ThreadStart(LoadSelectedFile));
			_oCreatorThread.Start();
			_ProgressDialog.ShowDialog(this); 

			// The form grows or shrinks by the group box's height only when the box's visibility
			// actually changes, so loading several files in a row does not stretch the form again
			// each time.
			if(_ResizeDialog)
			{
				if(!_SiteLanguagePropertiesgroupBox.Visible)
				{
					Height += _SiteLanguagePropertiesgroupBox.Height;
					
				}
				_SiteLanguagePropertiesgroupBox.Visible = true;
			}
			else
			{
				if(_SiteLanguagePropertiesgroupBox.Visible==true)
				{
					Height -= _SiteLanguagePropertiesgroupBox.Height;
					

				}
				_SiteLanguagePropertiesgroupBox.Visible = false;

			}

			// Create needs a language other than the "Select" placeholder at index 0.
			_Createbutton.Enabled = (_CultureListNameComboBox.SelectedIndex > 0);
		}

		/// <summary>
		/// Runs on the worker thread. A failure in extraction, a missing manifest.xml or a caption
		/// entry without a Name attribute ends in the catch, which closes the progress dialog and
		/// shows the error.
		/// </summary>
		private void LoadSelectedFile()
		{
			try
			{
				///Extract Template file
				ExtractSTPFile();

				XmlManifestPath = _TemplateFolder + "\\manifest.xml";
				XmlManifest.Load(XmlManifestPath);
				// Only the first Element whose Id attribute is '1002' is read; if there is none,
				// the list stays empty and the group box is hidden.
				XmlNode AllItems = XmlManifest.DocumentElement.SelectSingleNode("//Element[@Id='1002']");
				// The list view belongs to the form's thread, so it is filled there.
				Invoke(new MethodInvoker(delegate
				{
					// Both are cleared together so that every _ToolbarList key stays equal to a
					// row index.
					_ToolbarList.Clear();
					_MaintoolbarLinksListView.Items.Clear();
					if(AllItems != null)
					{
						foreach(XmlNode ChildNode in AllItems.ChildNodes)
						{
							/// child element named "Element"
							if (ChildNode.Name=="Element" && ChildNode!=null)
							{
								// The key is the row count before the row is added, which is the
								// new row's index: the first entry gets 0, the second 1. The value
								// is the attribute node itself, not its text.
								_ToolbarList.Add(_MaintoolbarLinksListView.Items.Count,ChildNode.Attributes.GetNamedItem("Name"));
								// Both columns start with the source caption, so a row the user
								// never edits keeps its original text.
								_MaintoolbarLinksListView.Items.Add( new ListViewItem(new string[]{ChildNode.Attributes.GetNamedItem("Name").Value,ChildNode.Attributes.GetNamedItem("Name").Value}));
								_ResizeDialog = true;
							}
						}
					}
				}));


				_ProgressDialog.Close();
			}
			catch(Exception ex)
			{
				_ProgressDialog.Close();
				MessageBox.Show("Cannot load Template file. \nError: " + ex.Message ,
					"LanraNor SPS Template Language  Converter" , MessageBoxButtons.OK , MessageBoxIcon.Error);
			}
		}
		private void _Createbutton_Click(object sender, System.EventArgs e)
		{
			// A pending edit is committed first, because the worker reads only the rows' second
			// column and text still in the edit box would be lost.
			if(_PreviouslySelectedItem != null)
			{
				_PreviouslySelectedItem.SubItems[1].Text = _EditItemTextBox.Text;
				_EditItemTextBox.Visible = false;
				_PreviouslySelectedItem = null;
			}

			_ProgressDialog = new ProgressDialog();
			_ProgressDialog.ScrollingText = "Create template file for selected language...";
			_oCreatorThread = new Thread(new ThreadStart(CreateNewFile));
			_oCreatorThread.Start();
			_ProgressDialog.ShowDialog(this); 
		}

		/// <summary>
		/// On failure the dialog closes, the error is shown and the form stays open. On success the
		/// form is closed through Invoke, since Close must run on the form's thread, and
		/// _MainForm_Closing then deletes the unpack folder.
		/// </summary>
		private void CreateNewFile()
		{
			#region Process

			try
			{
				ProcessManifest();
				CreateSTPFile();

				_ProgressDialog.Close();

			}
			catch(Exception ex)
			{
				_ProgressDialog.Close();
				MessageBox.Show("Cannot create Template file. \nError: " + ex.Message ,
					"LanraNor SPS Template Language  Converter" , MessageBoxButtons.OK , MessageBoxIcon.Error);
				return;
			}
			MessageBox.Show("The new template file was created successfully. \n\nYou can find it in the source template file directory",
				"LanraNor SPS Template Language  Converter" , MessageBoxButtons.OK , MessageBoxIcon.Information);
			this.Invoke(new MethodInvoker(this.Close));

			#endregion
		}
		
		/// <summary>
		/// Removes the unpacked copy whenever the form closes, including after a successful Create.
		/// </summary>
		private void _MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(Directory.Exists(_TemplateFolder))
				Directory.Delete(_TemplateFolder,true);
		}

		#endregion

		#region Language List Events
		private void _MainForm_Load(object sender, System.EventArgs e)
		{
			// The folder name has a space between its date and time parts, which is why the tool
			// arguments quote it.
			_TemplateFolder = Application.StartupPath +"\\"+ DateTime.Now.ToString("MM-dd-yyyy hh-mm-ss");
            IOFile ioFile = new IOFile();
            String filecontent = ioFile.ReadFileToString(Application.StartupPath + "\\LanguageNames.txt");
            StringReader stringReader = new StringReader(filecontent);
            SortedList sl = new SortedList();
            string newLine = stringReader.ReadLine();
            while (newLine != null)
            {
                // The second comma-separated field is the display name, used as the sorted key,
                // and the first is the culture short name: "fr-FR,French" gives key "French" and
                // value "fr-FR". A line without a comma, or a repeated name, makes this throw.
                sl.Add(newLine.Split(',')[1], newLine.Split(',')[0]);
                newLine = stringReader.ReadLine();
            }
                // fill the combobox with culture names and shortname
			
				_CultureShortNamesComboBox.Items.Add("");
				// The placeholders at index 0 keep the two combo boxes aligned, so the name at
				// index i has its short name at index i of the other list.
				_CultureListNameComboBox.Items.Add("Select");
			
				// SortedList enumerates its keys in sorted order, so the names appear
				// alphabetically.
				foreach(string key in sl.Keys)
				{
					_CultureShortNamesComboBox.Items.Add(sl[key].ToString());
					_CultureListNameComboBox.Items.Add(key);
				}


			// Setting the index raises SelectedIndexChanged, which fills the culture text boxes
			// for the placeholder.
			_CultureListNameComboBox.SelectedIndex = 0;
	
			//page direction
			_PageDirectioncomboBox.SelectedIndex = 0;
			_PageDirectiontextBox.Text = _PageDirectioncomboBox.Text;

		}

		/// <summary>
		/// The combo box sits mostly hidden under the read-only text boxes; this moves it under
		/// them, widens its drop-down to span both boxes and toggles the list open or closed.
		/// </summary>
		private void _DisplayListCulture_Click(object sender, System.EventArgs e)
		{
			_CultureListNameComboBox.Left = _CultureNameTextBox.Left +1;
			_CultureListNameComboBox.DropDownWidth = _CultureShortNameTextBox.Right - _CultureNameTextBox.Left -1;
			_CultureListNameComboBox.DroppedDown = !_CultureListNameComboBox.DroppedDown;
		}

		private void _CultureListNameComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			_CultureNameTextBox.Text =_CultureListNameComboBox.SelectedItem.ToString().Trim();
			// The short name is read at the same index from the hidden combo box, relying on the
			// alignment set up in _MainForm_Load.
			_CultureShortNameTextBox.Text = _CultureShortNamesComboBox.Items[_CultureListNameComboBox.SelectedIndex].ToString().Trim();

			// The LCID and canonical name are taken from the short name; for example, "fr-FR"
			// gives 1036 and "fr-FR".
			CultureInfo ci= new CultureInfo(_CultureShortNameTextBox.Text);
			_SelectedLCID = ci.LCID;
			_SelectedLanguageName = ci.Name;

			// A language and a loaded template are both needed before Create is enabled.
			_Createbutton.Enabled = (_CultureListNameComboBox.SelectedIndex > 0) && (_TemplateFileNameTextBox.Text.Length >0);
		}
		#endregion

		#region Process Template Files
		/// <summary>
		/// Runs on the worker thread. The translations are written and the manifest is saved
		/// through the XML document first; the saved file is then reread as plain text for the
		/// culture swap, so the text pass sees the new captions.
		/// </summary>
		private void ProcessManifest()
		{
			try
			{
				//Replace page place
				string DefaultPagePath = string.Empty;
				XmlNode DefaultPage = XmlManifest.SelectSingleNode("//File[@Name='default.aspx']");
				if(DefaultPage != null)
				{
					// Src is relative to the unpack folder; a path that resolves outside it is
					// dropped, and the default page is then left untouched.
					DefaultPagePath=_TemplateFolder + "\\" + DefaultPage.Attributes.GetNamedItem("Src").Value;
					if(!IsInsideTemplateFolder(DefaultPagePath))
						DefaultPagePath = string.Empty;
				}


				//Get the Culture LCID
				string OldLCIDString = string.Empty;
				// The Language element under Details holds the template's current LCID as text; if
				// it is absent or empty, the conversion stops.
				XmlNode details = XmlManifest.DocumentElement.SelectSingleNode("Details");
				XmlNode lcid = details.SelectSingleNode("Language");
				if(lcid != null)
					OldLCIDString  = lcid.InnerText;
				if(OldLCIDString.Length == 0)
					throw new Exception("The manifest.xml file has wrong format");

				// This writes the translations into the in-memory manifest through the attribute
				// nodes captured at load time.
				// The list view is read on the form's thread, which owns it.
				Invoke(new MethodInvoker(delegate
				{
					foreach(int i in _ToolbarList.Keys)
					{
						XmlNode node = (XmlNode)_ToolbarList[i];
							node.Value = _MaintoolbarLinksListView.Items[i].SubItems[1].Text;
					}
				}));

				//// Save New Manifest file
				XmlManifest.Save(XmlManifestPath);

				//// Replace LCID
				IOFile oFile = new IOFile();
				string Manifest = oFile.ReadFileToString(XmlManifestPath);
				
				// Example: an old LCID of "1033" gives the culture name "en-US"; with French
				// selected, every "en-US" in the text becomes "fr-FR" and every "1033" becomes
				// "1036". Both replacements are case-sensitive and hit any matching text in the
				// file.
				CultureInfo ci= new CultureInfo(Convert.ToInt32(OldLCIDString));
				string OldCultureName = ci.Name;
				Manifest = Manifest.Replace(OldCultureName ,  _SelectedLanguageName);
				Manifest = Manifest.Replace(OldLCIDString,_SelectedLCID.ToString());
				oFile.WriteStringToFile(Manifest ,XmlManifestPath);
				
				if(DefaultPagePath.Length > 0)
				{
					//// Replace Page direction
					try
					{
						string File = oFile.ReadFileToString(DefaultPagePath);
						// After both passes every "ltr" and "rtl" in the page equals _SelectedDIR;
						// with "rtl" chosen, "ltr" becomes "rtl" and the second pass changes
						// nothing.
						File = File.Replace("ltr"  , _SelectedDIR);
						File = File.Replace("rtl"  , _SelectedDIR);
						File = File.Replace(OldLCIDString  , _SelectedLCID.ToString());
						oFile.WriteStringToFile(File ,DefaultPagePath);
					}
					catch{ throw; }
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}

		}

		/// <summary>
		/// Example: with the folder C:\app\t, the path "C:\app\t\sub\default.aspx" passes, while
		/// "C:\app\t\..\x.aspx" resolves to C:\app\x.aspx and fails. A path that GetFullPath
		/// rejects also fails.
		/// </summary>
		private bool IsInsideTemplateFolder(string path)
		{
			try
			{
				// A trailing directory separator is forced so that a sibling such as "...\folderX" does not
				// pass as being inside "...\folder". The length test rejects the folder itself.
				// The comparison ignores case.
				string baseFolder = Path.GetFullPath(_TemplateFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
				string fullPath = Path.GetFullPath(path);
				return fullPath.Length > baseFolder.Length &&
					String.Compare(fullPath, 0, baseFolder, 0, baseFolder.Length, true, CultureInfo.InvariantCulture) == 0;
			}
			catch
			{
				return false;
			}
		}

		#endregion

		#region Page Direction Events
		private void _PageDirectioncomboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			_PageDirectiontextBox.Text = _PageDirectioncomboBox.Text;
			// Lowercased so that "LTR" from the list becomes "ltr", the form written into the
			// default page.
			_SelectedDIR = _PageDirectioncomboBox.Text.ToLower();
		}

		/// <summary>
		/// The same hidden combo-box toggle as for the language list, placed over the direction
		/// text box.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			_PageDirectioncomboBox.Left = _PageDirectiontextBox.Left +1;
			_PageDirectioncomboBox.DropDownWidth = _PageDirectiontextBox.Right - _PageDirectiontextBox.Left -1;
			_PageDirectioncomboBox.DroppedDown = !_PageDirectioncomboBox.DroppedDown;
		}

		#endregion

		#region ListView Events

		/// <summary>
		/// Opens the edit box over the selected row. When the event fires with no row selected,
		/// SelectedItems[0] throws, and the catch writes the box text into the row being edited and
		/// hides the box; this is how an edit is committed when the selection moves.
		/// </summary>
		private void _MaintoolbarLinksListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				this.PositionTextBox();
				_EditItemTextBox.Visible = true;
				_PreviouslySelectedItem = _MaintoolbarLinksListView.SelectedItems[0];
				_EditItemTextBox.Text = _PreviouslySelectedItem.SubItems[1].Text;
				_EditItemTextBox.Focus();
				_EditItemTextBox.SelectAll();
			}
			catch
			{
				if(_PreviouslySelectedItem != null)
				{
					_PreviouslySelectedItem.SubItems[1].Text = _EditItemTextBox.Text;
					_EditItemTextBox.Visible = false;		
					_PreviouslySelectedItem =null;
				}
				
			}
		}

		/// <summary>
		/// For a row rectangle at left 0 and a first column 254 wide, the box sits at left 254 and
		/// is as wide as the second column, 269. With nothing selected, the exception is swallowed
		/// and the box stays where it was.
		/// </summary>
		public void PositionTextBox()
		{			
			try
			{
				Rectangle _subItemRect = _MaintoolbarLinksListView.GetItemRect(_MaintoolbarLinksListView.SelectedIndices[0]);
				_EditItemTextBox.Top = _subItemRect.Top;
				_EditItemTextBox.Left = _subItemRect.Left + _MaintoolbarLinksListView.Columns[0].Width;
				_EditItemTextBox.Width = _MaintoolbarLinksListView.Columns[1].Width;
			}
			catch{}
		}

		/// <summary>
		/// Keeps focus in the edit box while a row is open, so typing goes to the translation
		/// instead of the list.
		/// </summary>
		private void _MaintoolbarLinksListView_Enter(object sender, System.EventArgs e)
		{
			if(_PreviouslySelectedItem != null)
			{
				_EditItemTextBox.Focus();
			}
		}

		private void _MaintoolbarLinksListView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(_PreviouslySelectedItem != null)
			{
				_EditItemTextBox.Focus();
			}
		}

		/// <summary>
		/// Keeps the edit box aligned with its cell when the list is resized.
		/// </summary>
		private void _MaintoolbarLinksListView_Resize(object sender, System.EventArgs e)
		{
			this.PositionTextBox();
		}

		private void _EditItemTextBox_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void _EditItemTextBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The selection wraps around at both ends, which fires SelectedIndexChanged and moves
			// the edit box.
			if(e.KeyCode == Keys.Up)
			{
				if(_MaintoolbarLinksListView.SelectedIndices[0] > 0)
					_MaintoolbarLinksListView.Items[_MaintoolbarLinksListView.SelectedIndices[0] - 1].Selected = true;
				else
					_MaintoolbarLinksListView.Items[_MaintoolbarLinksListView.Items.Count - 1].Selected = true;
			}
			// Enter is handled like Down, so a translation can be confirmed and the next row
			// opened with one key.
			if(e.KeyCode == Keys.Down || e.KeyCode == Keys.Enter)
			{
				if(_MaintoolbarLinksListView.SelectedIndices[0] + 1 < _MaintoolbarLinksListView.Items.Count)
					_MaintoolbarLinksListView.Items[_MaintoolbarLinksListView.SelectedIndices[0] + 1].Selected = true;
				else
					_MaintoolbarLinksListView.Items[0].Selected = true;
			}
		}
		#endregion
		#region Utilities

		/// <summary>
		/// Runs EXTRACT.EXE from the program folder in a hidden window and waits for it, so the
		/// manifest can be read as soon as this returns; a failed extraction shows up when
		/// manifest.xml is loaded.
		/// </summary>
		private void ExtractSTPFile()
		{
			try
			{
				// /Y /E /L "out" "1033-WSS2.0.STP"
				// The folder is emptied first, so no file of a template loaded before is packed
				// into the new one.
				if(Directory.Exists(_TemplateFolder))
					Directory.Delete(_TemplateFolder,true);
				ProcessStartInfo StartInfo  = new ProcessStartInfo();
				StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				StartInfo.FileName=Application.StartupPath + "\\EXTRACT.EXE";
				StartInfo.Arguments ="/Y /E /L \"" + _TemplateFolder + "\" \"" + _TemplateFileNameTextBox.Text+"\"";
				Process ExtractProcess = Process.Start(StartInfo);
				ExtractProcess.WaitForExit(); 
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		private void CreateSTPFile()
		{
			try
			{
                    ProcessStartInfo StartInfo = new ProcessStartInfo();
				StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				string title = Path.GetFileNameWithoutExtension(_TemplateFileNameTextBox.Text);
				string extension = Path.GetExtension(_TemplateFileNameTextBox.Text);
				string path = Path.GetDirectoryName(_TemplateFileNameTextBox.Text);
				// Example: "C:\t\site.stp" with "fr-FR" selected gives "C:\t\site fr-FR.stp"
				// beside the source; a file already there is deleted first.
				string target = path + "\\" + title + " " + _SelectedLanguageName + extension ;
				
				//// File for delete
				if(File.Exists(target)==true)
					File.Delete(target);

				StartInfo.FileName=Application.StartupPath + "\\CABARC.EXE";
				// Every file in the unpack folder, including the rewritten manifest and default
				// page, goes into the new archive.
				StartInfo.Arguments ="N \"" + target + "\" \"" + _TemplateFolder +"\\*.*\"";
				Process CabarcProcess = Process.Start(StartInfo);
				// Waiting for exit makes sure the archive is complete before the success message,
				// and a failed archive is reported instead.
				CabarcProcess.WaitForExit(); 
				if(CabarcProcess.ExitCode != 0)
					throw new Exception("The new template file could not be written");
			}
			catch(Exception ex)
			{
				throw ex;
			}

		}

		#endregion

		#region WM_NOTIFY handler
        // ********************************************************************* 
        // Windows Message Notification (see Windows headers) 
        // ********************************************************************* 
        public const int HDN_FIRST = -300; 
        /// <summary>
        /// HDN_ITEMCHANGEDW tells that a header item, such as a column's width, has changed. It is
        /// matched against the NMHDR code field.
        /// </summary>
        public const int HDN_ITEMCHANGEDW = (HDN_FIRST-21); 
        public const int WM_NOTIFY = 0x4E; 
 
        // ********************************************************************* 
        // Windows NMHDR Message Structure (see Windows headers) 
        // ********************************************************************* 
        [StructLayout(LayoutKind.Sequential, Pack=1, CharSet=CharSet.Auto)] 
        public struct NMHDR 
        { 
            #region Members 

            /// <summary>
            /// The sequential layout matches the native NMHDR so that Message.GetLParam can copy
            /// it; only code is read.
            /// </summary>
            public IntPtr hwndFrom; 
            public int idFrom; 
            public int code; 

            #endregion 
        } 

		protected override void WndProc(ref Message m) 
		{
				if (m.Msg == WM_NOTIFY) 
				{ 
					// When a column is resized, the edit box is repositioned to stay aligned with
					// its cell.
					NMHDR nmhdr = (NMHDR) m.GetLParam(typeof(NMHDR)); 
					if (nmhdr.code == HDN_ITEMCHANGEDW) 
						PositionTextBox(); 
				} 
				base.WndProc(ref m); 
		}
		
        #endregion WM_NOTIFY handler

		/// <summary>
		/// Closing the form also deletes the unpacked folder through _MainForm_Closing.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Like the list view handlers, this returns focus to the edit box while a row is open.
		/// </summary>
		private void _MainForm_Enter(object sender, System.EventArgs e)
		{
			if(_PreviouslySelectedItem != null)
			{
				_EditItemTextBox.Focus();
			}
		}

		private void _MainForm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(_PreviouslySelectedItem != null)
			{
				_EditItemTextBox.Focus();
			}
		}
		
		/// <summary>
		/// Shows the about box modally over the form.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			Constants oConstants = new Constants();
			AboutForm oAboutForm = new AboutForm(oConstants);
			oAboutForm.ShowDialog(this);
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("http://www.LanraNor.example");
		}
	}
}

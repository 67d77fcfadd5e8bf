// Stand-in for the AboutForm of the LanraNor.Utilities library, which can't be had here:
// the About dialog, showing the product name, version and build date from the constants.
using System;
using System.Windows.Forms;

namespace LanraNor.Utilities.About
{
	/// <summary>
	/// About dialog.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label _ProductNameLabel;
		private System.Windows.Forms.Label _ProductVersionLabel;
		private System.Windows.Forms.Label _BuildDateLabel;
		private System.Windows.Forms.Button _OKButton;

		public AboutForm(ConstantsBase constants)
		{
			InitializeComponent();

			this.Text = "About " + constants.ProductName;
			_ProductNameLabel.Text = constants.ProductName;
			_ProductVersionLabel.Text = "Version " + constants.ProductVersion;
			_BuildDateLabel.Text = "Build date: " + constants.BuildDate;
		}

		private void InitializeComponent()
		{
			this._ProductNameLabel = new System.Windows.Forms.Label();
			this._ProductVersionLabel = new System.Windows.Forms.Label();
			this._BuildDateLabel = new System.Windows.Forms.Label();
			this._OKButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _ProductNameLabel
			// 
			this._ProductNameLabel.Location = new System.Drawing.Point(8, 8);
			this._ProductNameLabel.Name = "_ProductNameLabel";
			this._ProductNameLabel.Size = new System.Drawing.Size(304, 16);
			this._ProductNameLabel.TabIndex = 0;
			// 
			// _ProductVersionLabel
			// 
			this._ProductVersionLabel.Location = new System.Drawing.Point(8, 32);
			this._ProductVersionLabel.Name = "_ProductVersionLabel";
			this._ProductVersionLabel.Size = new System.Drawing.Size(304, 16);
			this._ProductVersionLabel.TabIndex = 1;
			// 
			// _BuildDateLabel
			// 
			this._BuildDateLabel.Location = new System.Drawing.Point(8, 56);
			this._BuildDateLabel.Name = "_BuildDateLabel";
			this._BuildDateLabel.Size = new System.Drawing.Size(304, 16);
			this._BuildDateLabel.TabIndex = 2;
			// 
			// _OKButton
			// 
			this._OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._OKButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._OKButton.Location = new System.Drawing.Point(216, 80);
			this._OKButton.Name = "_OKButton";
			this._OKButton.Size = new System.Drawing.Size(96, 23);
			this._OKButton.TabIndex = 3;
			this._OKButton.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this._OKButton;
			this.CancelButton = this._OKButton;
			this.ClientSize = new System.Drawing.Size(320, 112);
			this.Controls.Add(this._OKButton);
			this.Controls.Add(this._BuildDateLabel);
			this.Controls.Add(this._ProductVersionLabel);
			this.Controls.Add(this._ProductNameLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}

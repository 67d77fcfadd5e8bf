// Stand-in for the ProgressDialog of the LanraNor.Utilities library, which can't be had here:
// a small modal window shown while a worker thread runs, which that thread closes with Close().
using System;
using System.Windows.Forms;

namespace LanraNor.Utilities
{
	/// <summary>
	/// Modal progress window.
	/// </summary>
	public class ProgressDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label _ScrollingTextLabel;
		private System.Windows.Forms.ProgressBar _ProgressBar;
		bool _Loaded = false;
		bool _CloseRequested = false;

		public ProgressDialog()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this._ScrollingTextLabel = new System.Windows.Forms.Label();
			this._ProgressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// _ScrollingTextLabel
			// 
			this._ScrollingTextLabel.Location = new System.Drawing.Point(8, 8);
			this._ScrollingTextLabel.Name = "_ScrollingTextLabel";
			this._ScrollingTextLabel.Size = new System.Drawing.Size(304, 16);
			this._ScrollingTextLabel.TabIndex = 0;
			// 
			// _ProgressBar
			// 
			this._ProgressBar.Location = new System.Drawing.Point(8, 32);
			this._ProgressBar.Name = "_ProgressBar";
			this._ProgressBar.Size = new System.Drawing.Size(304, 16);
			this._ProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this._ProgressBar.TabIndex = 1;
			// 
			// ProgressDialog
			// 
			this.ClientSize = new System.Drawing.Size(320, 56);
			this.ControlBox = false;
			this.Controls.Add(this._ProgressBar);
			this.Controls.Add(this._ScrollingTextLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ProgressDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Please wait";
			this.ResumeLayout(false);
		}

		public string ScrollingText
		{
			get
			{
				return _ScrollingTextLabel.Text;
			}
			set
			{
				_ScrollingTextLabel.Text = value;
			}
		}

		/// <summary>
		/// Closes the dialog from any thread. A close asked for before the dialog is shown
		/// closes it as soon as it loads.
		/// </summary>
		public new void Close()
		{
			lock(this)
			{
				_CloseRequested = true;
				if(!_Loaded)
					return;
			}
			BeginInvoke(new MethodInvoker(CloseDialog));
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			lock(this)
			{
				_Loaded = true;
				if(!_CloseRequested)
					return;
			}
			BeginInvoke(new MethodInvoker(CloseDialog));
		}

		private void CloseDialog()
		{
			base.Close();
		}
	}
}

using System;
using System.Windows.Forms;

namespace SPSTemplateLanguageConverter
{
	/// <summary>
	/// The main toolbar captions list. It tells its main form when it scrolls, so that the edit
	/// box laid over the selected row moves with the row.
	/// </summary>
	public class ListViewEdit : System.Windows.Forms.ListView
	{
		public const int WM_HSCROLL = 0x114;
		public const int WM_VSCROLL = 0x115;
		public const int WM_MOUSEWHEEL = 0x20A;

		public _MainForm MainFormParent = null;

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if((m.Msg == WM_HSCROLL || m.Msg == WM_VSCROLL || m.Msg == WM_MOUSEWHEEL) && MainFormParent != null)
				MainFormParent.PositionTextBox();
		}
	}
}

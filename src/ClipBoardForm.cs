/*
 * Shows the clipboard history that the editor's copy command fills (MainForm.ClipboardHistory),
 * newest first, one line per entry with line breaks shown as spaces. Double-clicking an entry or
 * pressing Enter on it puts its full text back on the clipboard and closes the form; Escape closes
 * it. The list is read when the form opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EvvoTia.Services;

namespace EvvoTia
{
	public partial class ClipBoardForm : System.Windows.Forms.Form
	{
		private readonly List<string> _clipboardItems;

		public ClipBoardForm(NotificationService notificationService)
		{
			InitializeComponent();
			_clipboardItems = notificationService.MainForm.ClipboardHistory.AsEnumerable().Reverse().ToList();
			foreach (var item in _clipboardItems)
			{
				clipboardListBox.Items.Add(item.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' '));
			}
		}

		private void CopySelectedItem()
		{
			if (clipboardListBox.SelectedIndex < 0)
			{
				return;
			}
			var text = _clipboardItems[clipboardListBox.SelectedIndex];
			if (text.Length > 0)
			{
				Clipboard.Clear();
				Clipboard.SetText(text);
			}
			Close();
		}

		private void clipboardListBox_DoubleClick(object sender, EventArgs e)
		{
			CopySelectedItem();
		}

		private void clipboardListBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				CopySelectedItem();
			}
			else if (e.KeyCode == Keys.Escape)
			{
				Close();
			}
		}
	}
}

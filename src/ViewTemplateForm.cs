/*
 * Shows a template in a read-only editor coloured by the typist's document theme. LoadDocument
 * takes the .docx bytes and the caption. Shown as a dialog it answers how to merge the template:
 * OK appends it at the end of the document, Yes appends it after a continuous section break, and
 * Cancel (or Escape) merges nothing. SetMode(true) hides those buttons for a view-only window.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EvvoTia
{
	public partial class ViewTemplateForm : System.Windows.Forms.Form
	{
		public ViewTemplateForm(WordDocumentTheme wordDocumentTheme)
		{
			InitializeComponent();
			if (wordDocumentTheme == WordDocumentTheme.Black)
			{
				templateRichEditControl.BackColor = Color.Black;
				templateRichEditControl.ForeColor = Color.White;
			}
			else if (wordDocumentTheme == WordDocumentTheme.DarkGrey)
			{
				templateRichEditControl.BackColor = Color.FromArgb(64, 64, 64);
				templateRichEditControl.ForeColor = Color.White;
			}
		}

		public void LoadDocument(byte[] document, string caption)
		{
			Text = caption;
			templateRichEditControl.LoadDocument(document);
		}

		public void SetMode(bool readOnly)
		{
			buttonsPanel.Visible = !readOnly;
		}

		private void ViewTemplateForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				Close();
			}
		}
	}
}

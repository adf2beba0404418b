/*
 * Shows the corrected document of a typist's training job in a read-only editor. LoadDocument
 * takes the .docx bytes and the training job's number, which goes into the caption. Escape closes
 * the form.
 */
using System.Windows.Forms;

namespace EvvoTia
{
	public partial class ViewCorrectionForm : System.Windows.Forms.Form
	{
		public ViewCorrectionForm()
		{
			InitializeComponent();
		}

		public void LoadDocument(byte[] document, int trainingJobNumber)
		{
			Text = $"Training Job {trainingJobNumber} - Corrections";
			correctionRichEditControl.LoadDocument(document);
		}

		private void ViewCorrectionForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				Close();
			}
		}
	}
}

/*
 * Makes the main document active even when another sub-document is being edited, then places an
 * empty selection at Range.End - 1, before the final paragraph mark (position 9 in a 10-position
 * document), and scrolls to it.
 */
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using System;
using System.Windows.Forms;
using EvvoTia.Models;
using EvvoTia.Pages;

namespace EvvoTia
{
    internal class CustomEndOfDocumentCommand : EndOfDocumentCommand
    {
        public CustomEndOfDocumentCommand(IRichEditControl richEdit) : base(richEdit) { }

		protected override void ExecuteCore()
		{
			Control.Document.ChangeActiveDocument(Control.Document);
			Control.Document.Selection = Control.Document.CreateRange(Control.Document.Range.End.ToInt() - 1, 0);
			Control.ScrollToCaret();
		}
	}
}

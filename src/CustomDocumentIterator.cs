/*
 * Adds MoveNextEx, which calls the base iterator's MoveNext but turns any exception into true, so
 * a caller's loop keeps advancing instead of stopping on an error.
 */
using DevExpress.Office.History;
using DevExpress.Office.Model;
using DevExpress.Utils;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;

namespace EvvoTia
{
	internal class CustomDocumentIterator : DocumentIterator
	{
		public CustomDocumentIterator(Document doc, bool visibleTextOnly) : base(doc, visibleTextOnly) { }

		public bool MoveNextEx()
		{
			try
			{
				return base.MoveNext();
			}
			catch
			{
				return true;
			}
		}
	}
}

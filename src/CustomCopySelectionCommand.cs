/*
 * Copies the selection to the clipboard as RTF and adds its plain text to the clipboard-history
 * list that the command factory shares. Several selections are first sorted and adjacent ones
 * merged. A single remaining range is copied straight from the control, but only when it lies in
 * the main document. Several ranges are assembled in a temporary document server and copied from
 * there. The second class copies plain text only.
 */
using DevExpress.Office.Utils;
using DevExpress.Utils;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EvvoTia
{
	// used to track the copy commands to save off to the clipboard history
	internal class CustomCopySelectionCommand : CopySelectionCommand
	{
		IRichEditControl richEditControl;
		List<string> _clipBoardItems;
		public CustomCopySelectionCommand(IRichEditControl control, List<string> clipBoardItems) : base(control)
		{
			this.richEditControl = control;
			_clipBoardItems = clipBoardItems;
		}
		protected override void ExecuteCore()
		{
			List<DocumentRange> ranges = new();
			if (richEditControl.Document.Selections.Count > 1)
			{
				// Sorting by start makes touching selections neighbours. For example, [5,9) and
				// [0,5) sort to [0,5),[5,9); because 5 equals 5 they merge into one range starting
				// at 0 with length 9 - 0 = 9, while [0,5) and [7,9) stay two ranges.
				List<DocumentRange> sortedRanges = richEditControl.Document.Selections.ToList().OrderBy(r => r.Start).ToList();
				for (int i = 0; i < sortedRanges.Count; i++)
				{
					var item = sortedRanges[i];
					// Add this range
					if (ranges.Count == 0)
					{
						ranges.Add(item);
					}
					else {
						DocumentRange lastRange = ranges.Last();
						if (lastRange.End.ToInt() == item.Start.ToInt())
						{
							ranges.Remove(lastRange);
							ranges.Add(richEditControl.Document.CreateRange(lastRange.Start, item.End.ToInt() - lastRange.Start.ToInt()));
						}
						else {
							ranges.Add(item);
						}
					}
				}

			}
			else
			{
				// Zero or one selection is taken as is; with zero ranges the multi-range branch
				// below runs and copies an empty document.
				ranges = richEditControl.Document.Selections.ToList();
			}
			if (ranges.Count == 1)
			{
				DocumentRange range = ranges.First();
				// BeginUpdateDocument and EndUpdateDocument are paired around the check, and
				// EndUpdateDocument runs whether or not the range is in the main document.
				var subDocument = range.BeginUpdateDocument();
				if (subDocument.GetSubDocumentType() == SubDocumentType.Main)
				{
					string rtfText = richEditControl.Document.GetRtfText(ranges.First());
					DataObject data = new DataObject();
					data.SetData(OfficeDataFormats.Rtf, rtfText);
					// Clearing first means only the RTF format is offered; passing false means the
					// data is not left on the clipboard after the application exits.
					Clipboard.Clear();
					Clipboard.SetDataObject(data, false);

					string textCopy = richEditControl.Document.GetText(ranges.First());
					_clipBoardItems.Add(textCopy);
					_clipBoardItems.RemoveRange(0, Math.Max(0, _clipBoardItems.Count - 20));
				}
				range.EndUpdateDocument(subDocument);
			}
			else 
			{

				using (RichEditDocumentServer documentServer = new())
				{
					Document newDocumentServerDoc = documentServer.Document;
					foreach (var range in ranges)
					{
						var subDocument = range.BeginUpdateDocument();
						if (subDocument.GetSubDocumentType() == SubDocumentType.Main)
						{
							bool isEndOfDocument = false; // if the insert is for the end of the document, need to create a new paragraph first
							// Only sections before the last are checked. A range that ends exactly
							// where such a section ends gets a new paragraph appended first and is
							// inserted at Range.End - 1, just before the final paragraph mark.
							for (int i = 0; i < richEditControl.Document.Sections.Count - 1; i++)
							{
								if (richEditControl.Document.Sections[i].Range.End.ToInt() == range.End.ToInt())
								{
									isEndOfDocument = true;
									break;
								}

							}
							if (isEndOfDocument)
							{
								newDocumentServerDoc.Paragraphs.Append();
								newDocumentServerDoc.InsertDocumentContent(newDocumentServerDoc.CreatePosition(newDocumentServerDoc.Range.End.ToInt() - 1), range);
							}
							else
							{
								newDocumentServerDoc.AppendDocumentContent(range, InsertOptions.KeepSourceFormatting);
							}
						}
						else 
						{
							// Ranges outside the main document skip the section check and are
							// appended with their source formatting.
							newDocumentServerDoc.AppendDocumentContent(range, InsertOptions.KeepSourceFormatting);
						}
						range.EndUpdateDocument(subDocument);
					}
					// RTF and text are taken from the whole assembled document, so the clipboard
					// and the history get every range in sorted order.
					string rtfText = newDocumentServerDoc.GetRtfText(newDocumentServerDoc.Range);
					DataObject data = new DataObject();
					data.SetData(OfficeDataFormats.Rtf, rtfText);
					Clipboard.Clear();
					Clipboard.SetDataObject(data, false);

					string textCopy = newDocumentServerDoc.GetText(newDocumentServerDoc.Range);
					_clipBoardItems.Add(textCopy);
					_clipBoardItems.RemoveRange(0, Math.Max(0, _clipBoardItems.Count - 20));
				}
			}
		}
	}
	
	// custom class not currently used.
	internal class CustomCopyTextSelectionCommand : CopySelectionCommand
	{
		IRichEditControl richEditControl;
		List<string> _clipBoardItems;
		public CustomCopyTextSelectionCommand(IRichEditControl control, List<string> clipBoardItems) : base(control)
		{
			this.richEditControl = control;
			_clipBoardItems = clipBoardItems;
		}
		protected override void ExecuteCore()
		{
			using (RichEditDocumentServer documentServer = new())
			{
				// Each selection's plain text is appended with no separator, and only the
				// plain-text format goes on the clipboard.
				foreach (var range in richEditControl.Document.Selections)
				{
					string text = richEditControl.Document.GetText(range);
					documentServer.Document.AppendText(text);
				}
				string textCopy = documentServer.Document.GetText(documentServer.Document.Range);
				DataObject data = new DataObject();
				data.SetData(OfficeDataFormats.Text, textCopy);
				Clipboard.Clear();
				Clipboard.SetDataObject(data, false);
				_clipBoardItems.Add(textCopy);
				_clipBoardItems.RemoveRange(0, Math.Max(0, _clipBoardItems.Count - 20));
			}
		}
	}
}

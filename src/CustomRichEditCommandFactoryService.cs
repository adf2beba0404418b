/*
 * Wraps the control's existing command factory so that a few command ids get the custom commands
 * defined alongside it, while every other id goes to the wrapped factory. The same
 * clipboard-history list and TextFormatState instances are handed to every copy and toggle command
 * it creates, so state recorded by one command stays visible to whoever owns them.
 */
#nullable disable
namespace EvvoTia
{
	using DevExpress.Utils;
	using DevExpress.XtraRichEdit;
	using DevExpress.XtraRichEdit.Commands;
	using DevExpress.XtraRichEdit.Services;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using EvvoTia.Models;

	// used to override the menu options in the Word commands
	internal class CustomRichEditCommandFactoryService : IRichEditCommandFactoryService
	{
		readonly IRichEditCommandFactoryService service;
		readonly RichEditControl control;
		List<string> _clipBoardItems;
		TextFormatState _textFormatState;

		public CustomRichEditCommandFactoryService(RichEditControl control, IRichEditCommandFactoryService service, List<string> clipBoardItems, TextFormatState textFormatState)
		{
			// Only the control and the wrapped factory are checked, so a null history list or
			// format state is accepted here and fails only when a command uses it.
			Guard.ArgumentNotNull(control, "control");
			Guard.ArgumentNotNull(service, "service");
			this.control = control;
			this.service = service;
			_clipBoardItems = clipBoardItems;
			_textFormatState = textFormatState;
		}

		/// <summary>
		/// Builds a new command object on every call, comparing ids one by one; the first match
		/// wins, and unmatched ids fall through to the wrapped factory.
		/// </summary>
		public RichEditCommand CreateCommand(RichEditCommandId id)
		{
			if (id == RichEditCommandId.SetNormalSectionPageMargins)
			{
				return new CustomSetNormalSectionPageMarginsCommand(control);
			}
			if (id == RichEditCommandId.TabKey)
			{
				return new CustomTabKeyCommand(control);
			}

			if (id == RichEditCommandId.CopySelection)
			{
				return new CustomCopySelectionCommand(control, _clipBoardItems);
			}
			if (id == RichEditCommandId.ToggleFontUnderline)
			{
				return new CustomToggleFontUnderlineCommand(control, _textFormatState);
			}
			if (id == RichEditCommandId.ToggleFontBold)
			{
				return new CustomToggleFontBoldCommand(control, _textFormatState);
			}
			if (id == RichEditCommandId.ToggleFontItalic)
			{
				return new CustomToggleFontItalicCommand(control, _textFormatState);
			}
			if (id == RichEditCommandId.EndOfDocument)
			{
				return new CustomEndOfDocumentCommand(control);
			}
			return service.CreateCommand(id);
		}
	}
}

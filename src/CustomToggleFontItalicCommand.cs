/*
 * Follows the same pattern for italic: ForceExecute sets IsItalicsToggled to true in the shared
 * TextFormatState, then runs the library's italic toggle unchanged, and the flag is never cleared
 * here.
 */
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using EvvoTia.Models;

namespace EvvoTia
{
	internal class CustomToggleFontItalicCommand : ToggleFontItalicCommand
	{
		TextFormatState _textFormatState;
		public CustomToggleFontItalicCommand(IRichEditControl control, TextFormatState textFormatState) : base(control)
		{
			_textFormatState = textFormatState;
		}

		public override void ForceExecute(ICommandUIState state)
		{
			_textFormatState.IsItalicsToggled = true;
			base.ForceExecute(state);
		}
	}
}

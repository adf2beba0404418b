/*
 * Marks underline as toggled in the shared TextFormatState, then lets the library's normal
 * underline toggle run.
 */
#nullable disable
namespace EvvoTia
{
	using DevExpress.Utils.Commands;
	using DevExpress.XtraRichEdit;
	using DevExpress.XtraRichEdit.Commands;
	using EvvoTia.Models;

	// used to track the state of the textformat commands so they can be retrieved for the screen saver
	internal class CustomToggleFontUnderlineCommand : ToggleFontUnderlineCommand
	{
		TextFormatState _textFormatState;
		public CustomToggleFontUnderlineCommand(IRichEditControl control, TextFormatState textFormatState) : base(control)
		{
			_textFormatState = textFormatState;
		}


		/// <summary>
		/// The flag is only ever set to true here, whether underline ends up on or off, and it is
		/// set before the base call runs.
		/// </summary>
		public override void ForceExecute(ICommandUIState state)
		{
			_textFormatState.IsUnderlineToggled = true;
			base.ForceExecute(state);
		}
	}
}

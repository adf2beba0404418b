/*
 * Records in the shared TextFormatState that bold was toggled, then lets the library's bold toggle
 * do the formatting.
 */
#nullable disable
namespace EvvoTia
{
	using DevExpress.Utils.Commands;
	using DevExpress.XtraRichEdit;
	using DevExpress.XtraRichEdit.Commands;
	using System.Windows.Markup;
	using EvvoTia.Models;

	internal class CustomToggleFontBoldCommand : ToggleFontBoldCommand
	{
		TextFormatState _textFormatState;
		public CustomToggleFontBoldCommand(IRichEditControl control, TextFormatState textFormatState) : base(control)
		{
			_textFormatState = textFormatState;
		}


		/// <summary>
		/// Nothing here resets IsBoldToggled, so the flag says that a toggle happened, not whether
		/// bold is now on.
		/// </summary>
		public override void ForceExecute(ICommandUIState state)
		{
			_textFormatState.IsBoldToggled = true;
			base.ForceExecute(state);
		}
	}
}

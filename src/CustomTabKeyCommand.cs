/*
 * Where the base Tab command would change the indent, inserts a tab character instead, running the
 * insert command through ForceExecute with a fresh default UI state.
 */
#nullable disable
namespace EvvoTia
{
	using DevExpress.XtraRichEdit;
	using DevExpress.XtraRichEdit.Commands;

	// used to override the default value of the tab key command
	internal class CustomTabKeyCommand : TabKeyCommand
	{
		public CustomTabKeyCommand(IRichEditControl control) : base(control)
		{
		}

		protected override void ChangeIndent()
		{
			CreateInsertTabCommand().ForceExecute(CreateDefaultCommandUIState());
		}
	}
}

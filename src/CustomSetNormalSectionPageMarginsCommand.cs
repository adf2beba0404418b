/*
 * Supplies the page-margin command with a one-inch preset on every side and builds its menu
 * caption itself. The caption reads the same preset from GetPredefinedValueInTwips, converts each
 * side from twips to inches, and fills the four slots of the localized caption.
 */
#nullable disable
namespace EvvoTia
{
	using DevExpress.Office;
	using DevExpress.Office.Design.Internal;
	using DevExpress.Office.Internal.Rendering.Primitives;
	using DevExpress.Office.Utils;
	using DevExpress.XtraRichEdit;
	using DevExpress.XtraRichEdit.Commands;
	using DevExpress.XtraRichEdit.Localization;
	using DevExpress.XtraRichEdit.Model;
	using DevExpress.XtraRichEdit.Services;
	using System.Runtime.CompilerServices;

	// there is a bug in SetNormalSectionPageMarginsCommand that causes it to throw an error when the menu is accessed for the first time after opening a form.
	// it is caused by the MenuCaption getter. this class overrides the getter.
	// the rest of the class is copied from the SetNormalSectionPageMarginsCommand implementation.
	internal class CustomSetNormalSectionPageMarginsCommand : SetNormalSectionPageMarginsCommand
	{
		public CustomSetNormalSectionPageMarginsCommand(IRichEditControl control) : base(control)
		{
		}

		public override string MenuCaption
		{
			get
			{
				// The caption is always shown in inches at default precision, whatever unit the
				// control is set to, and the values fill the slots in Left, Top, Right, Bottom
				// order.
				DocumentUnit uiType = DocumentUnit.Inch;
				string resourceString = XtraRichEditLocalizer.GetString(MenuCaptionStringId);
				UIUnitConverter converter = new(UnitPrecisionDictionary.DefaultPrecisions);
				PageMargins predefinedValueInTwips = GetPredefinedValueInTwips();
				return string.Format(resourceString, converter.ToUIUnit(predefinedValueInTwips.Left, uiType).ToString(),
		converter.ToUIUnit(predefinedValueInTwips.Top, uiType).ToString(),
		converter.ToUIUnit(predefinedValueInTwips.Right, uiType).ToString(),
		converter.ToUIUnit(predefinedValueInTwips.Bottom, uiType).ToString());
			}
		}
		protected override PageMargins GetPredefinedValueInTwips()
		{
			// A twip is 1/1440 inch, so each side becomes 1440, and the caption converts 1440 back
			// to 1 inch.
			return new PageMargins()
			{
				Left = (int)Units.InchesToTwipsF(1),
				Top = (int)Units.InchesToTwipsF(1),
				Bottom = (int)Units.InchesToTwipsF(1),
				Right = (int)Units.InchesToTwipsF(1),
			};
		}
	}
}

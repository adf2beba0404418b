// Stands in for DevExpress's editor commands, their factory service, the localizer, unit helpers,
// Guard and OfficeDataFormats. The control runs its keys through the registered
// IRichEditCommandFactoryService, so a replaced factory's commands are the ones that run.
using System.Globalization;
using DevExpress.Office;
using DevExpress.Office.Utils;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Localization;
using DevExpress.XtraRichEdit.Model;

namespace DevExpress.Utils
{
	public static class Guard
	{
		public static void ArgumentNotNull(object value, string name)
		{
			if (value == null) throw new ArgumentNullException(name);
		}
	}
}

namespace DevExpress.Utils.Commands
{
	public interface ICommandUIState
	{
		bool Enabled { get; set; }
		bool Checked { get; set; }
	}

	internal sealed class DefaultCommandUIState : ICommandUIState
	{
		public bool Enabled { get; set; } = true;
		public bool Checked { get; set; }
	}
}

namespace DevExpress.Office
{
	public enum DocumentUnit { Inch, Centimeter, Point }
}

namespace DevExpress.Office.Utils
{
	public static class Units
	{
		public static float InchesToTwipsF(float inches) => inches * 1440f;
	}

	public static class OfficeDataFormats
	{
		public const string Rtf = "Rich Text Format";
		public const string Text = "Text";
	}
}

namespace DevExpress.Office.Design.Internal
{
	public class UnitPrecisionDictionary
	{
		public static UnitPrecisionDictionary DefaultPrecisions { get; } = new();
		internal int this[DocumentUnit unit] => unit == DocumentUnit.Point ? 1 : 2;
	}

	public class UIUnitConverter
	{
		readonly UnitPrecisionDictionary precisions;
		public UIUnitConverter(UnitPrecisionDictionary precisions) => this.precisions = precisions;
		public UIUnit ToUIUnit(int twips, DocumentUnit unit)
		{
			float value = unit switch { DocumentUnit.Inch => twips / 1440f, DocumentUnit.Centimeter => twips / 1440f * 2.54f, _ => twips / 20f };
			return new UIUnit(MathF.Round(value, precisions[unit]), unit);
		}
	}

	public readonly record struct UIUnit(float Value, DocumentUnit Unit)
	{
		public override string ToString() => Value.ToString(CultureInfo.CurrentCulture) + Unit switch { DocumentUnit.Inch => "\"", DocumentUnit.Centimeter => " cm", _ => " pt" };
	}
}

namespace DevExpress.XtraRichEdit.Localization
{
	public enum XtraRichEditStringId { None, MenuCmd_SetNormalSectionPageMargins }

	public static class XtraRichEditLocalizer
	{
		/// <summary>
		/// Every id but MenuCmd_SetNormalSectionPageMargins gives an empty string here, where
		/// DevExpress's localizer returns a caption for each id.
		/// </summary>
		public static string GetString(XtraRichEditStringId id) => id switch
		{
			XtraRichEditStringId.MenuCmd_SetNormalSectionPageMargins => "Normal\r\nTop:\t{1}\tBottom:\t{3}\r\nLeft:\t{0}\tRight:\t{2}",
			_ => "",
		};
	}
}

namespace DevExpress.XtraRichEdit.Model
{
	// Page margins in twips.
	public class PageMargins
	{
		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		internal PageMargins Clone() => (PageMargins)MemberwiseClone();
	}
}

namespace DevExpress.XtraRichEdit.Services
{
	using DevExpress.XtraRichEdit.Commands;

	public interface IRichEditCommandFactoryService
	{
		RichEditCommand CreateCommand(RichEditCommandId id);
	}

	internal sealed class RichEditCommandFactoryService : IRichEditCommandFactoryService
	{
		readonly RichEditControl control;
		internal RichEditCommandFactoryService(RichEditControl control) => this.control = control;
		/// <summary>
		/// Ids without a class of their own here come back as a ControlCommand that hands the id to
		/// the control's Run; DevExpress's factory gives each id its own command class.
		/// </summary>
		public RichEditCommand CreateCommand(RichEditCommandId id) => id switch
		{
			RichEditCommandId.CopySelection => new CopySelectionCommand(control),
			RichEditCommandId.TabKey => new TabKeyCommand(control),
			RichEditCommandId.InsertTab => new InsertTabCommand(control),
			RichEditCommandId.ToggleFontBold => new ToggleFontBoldCommand(control),
			RichEditCommandId.ToggleFontItalic => new ToggleFontItalicCommand(control),
			RichEditCommandId.ToggleFontUnderline => new ToggleFontUnderlineCommand(control),
			RichEditCommandId.EndOfDocument => new EndOfDocumentCommand(control),
			RichEditCommandId.SetNormalSectionPageMargins => new SetNormalSectionPageMarginsCommand(control),
			_ => new ControlCommand(control, id),
		};
	}
}

namespace DevExpress.XtraRichEdit.Commands
{
	public enum RichEditCommandId
	{
		None, CopySelection, CutSelection, PasteSelection, SelectAll, Undo, Redo, TabKey, InsertTab, ToggleFontBold, ToggleFontItalic,
		ToggleFontUnderline, StartOfDocument, EndOfDocument, SetNormalSectionPageMargins, ToggleShowWhitespace, BackSpaceKey, DeleteKey,
		EnterKey, InsertLineBreak, DeleteWordBack, DeleteWord,
	}

	public abstract class RichEditCommand
	{
		protected RichEditCommand(IRichEditControl control) => Control = control;
		public IRichEditControl Control { get; }
		internal Document Doc => Control.Document;
		public virtual XtraRichEditStringId MenuCaptionStringId => XtraRichEditStringId.None;
		public virtual string MenuCaption => XtraRichEditLocalizer.GetString(MenuCaptionStringId);
		public virtual ICommandUIState CreateDefaultCommandUIState() => new DefaultCommandUIState();
		/// <summary>
		/// Runs even when the state says disabled, and ForceExecute ignores the state it gets.
		/// DevExpress's Execute first updates the default state and runs the command only when it
		/// is enabled.
		/// </summary>
		public virtual void Execute() => ForceExecute(CreateDefaultCommandUIState());
		public virtual void ForceExecute(ICommandUIState state) => ExecuteCore();
		protected virtual void ExecuteCore() { }

		// Toggles on the selection (off only when all of it is on), or for the next typed text at the caret.
		private protected void ToggleFormat(Func<CharFormat, bool> get, Func<CharFormat, bool, CharFormat> set)
		{
			var sel = Doc.Selection;
			int s = sel.Start.Pos, e = Math.Min(sel.End.Pos, Doc.Items.Count - 1);
			if (e > s)
			{
				var items = Doc.Items.GetRange(s, e - s);
				bool on = !items.Where(i => !i.IsMark).All(i => get(i.F));
				Doc.Reformat(s, items.Select(i => i.IsMark ? i : i with { F = set(i.F, on) }).ToList());
			}
			else
			{
				var f = Doc.FormatAt(s);
				Doc.InputFormat = set(f, !get(f));
			}
		}
	}

	internal sealed class ControlCommand : RichEditCommand
	{
		readonly RichEditCommandId id;
		internal ControlCommand(RichEditControl control, RichEditCommandId id) : base(control) => this.id = id;
		protected override void ExecuteCore() => ((RichEditControl)Control).Run(id);
	}

	public class CopySelectionCommand : RichEditCommand
	{
		public CopySelectionCommand(IRichEditControl control) : base(control) { }
		protected override void ExecuteCore()
		{
			var sel = Doc.Selection;
			if (sel.Length == 0) return;
			var data = new DataObject();
			data.SetData(OfficeDataFormats.Rtf, Doc.GetRtfText(sel));
			data.SetData(DataFormats.UnicodeText, Doc.GetText(sel));
			Clipboard.SetDataObject(data, true);
		}
	}

	public class EndOfDocumentCommand : RichEditCommand
	{
		public EndOfDocumentCommand(IRichEditControl control) : base(control) { }
		protected override void ExecuteCore()
		{
			Doc.Selection = Doc.CreateRange(Doc.Range.End.ToInt() - 1, 0);
			Control.ScrollToCaret();
		}
	}

	public class InsertTabCommand : RichEditCommand
	{
		public InsertTabCommand(IRichEditControl control) : base(control) { }
		protected override void ExecuteCore() => Doc.Type("\t");
	}

	// Tab at the start of a paragraph, or over several paragraphs, indents them; elsewhere it types a tab.
	public class TabKeyCommand : RichEditCommand
	{
		public TabKeyCommand(IRichEditControl control) : base(control) { }
		protected override void ExecuteCore()
		{
			int s = Doc.Selection.Start.Pos, e = Doc.Selection.End.Pos;
			bool indent = (s == e && s == Doc.ParagraphStart(s) && !Doc.Items[s].IsMark) || (e > s && Doc.NextMark(s) < e - 1);
			if (indent && !Doc.InCell(s)) ChangeIndent();
			else CreateInsertTabCommand().ForceExecute(CreateDefaultCommandUIState());
		}
		protected virtual void ChangeIndent() => Doc.Indent(720);
		protected virtual RichEditCommand CreateInsertTabCommand() => new InsertTabCommand(Control);
	}

	public class ToggleFontBoldCommand : RichEditCommand
	{
		public ToggleFontBoldCommand(IRichEditControl control) : base(control) { }
		protected override void ExecuteCore() => ToggleFormat(f => f.Bold, (f, on) => f with { Bold = on });
	}

	public class ToggleFontItalicCommand : RichEditCommand
	{
		public ToggleFontItalicCommand(IRichEditControl control) : base(control) { }
		protected override void ExecuteCore() => ToggleFormat(f => f.Italic, (f, on) => f with { Italic = on });
	}

	public class ToggleFontUnderlineCommand : RichEditCommand
	{
		public ToggleFontUnderlineCommand(IRichEditControl control) : base(control) { }
		protected override void ExecuteCore() => ToggleFormat(f => f.Underline, (f, on) => f with { Underline = on });
	}

	// Gives the sections the selection touches the preset margins (one inch on every side).
	public class SetNormalSectionPageMarginsCommand : RichEditCommand
	{
		public SetNormalSectionPageMarginsCommand(IRichEditControl control) : base(control) { }
		public override XtraRichEditStringId MenuCaptionStringId => XtraRichEditStringId.MenuCmd_SetNormalSectionPageMargins;
		protected virtual PageMargins GetPredefinedValueInTwips() => new() { Left = 1440, Top = 1440, Right = 1440, Bottom = 1440 };
		protected override void ExecuteCore()
		{
			var margins = GetPredefinedValueInTwips();
			int s = Doc.Selection.Start.Pos, e = Doc.Selection.End.Pos;
			foreach (var section in Doc.Sections)
			{
				var r = section.Range;
				if (r.Start.Pos <= e && r.End.Pos > s) section.Margins = margins.Clone();
			}
		}
	}
}

// Stands in for DevExpress's RichEditControl and RichEditDocumentServer. The control shows its Document
// in Mono's RichTextBox: the document is the truth, every change of it is mirrored into the view, and
// the view never edits by itself - typed characters, editing keys and shortcuts go to the document,
// the keys through the commands of the registered IRichEditCommandFactoryService.
using DevExpress.Office.Utils;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Services;

namespace DevExpress.XtraRichEdit
{
	/// <summary>
	/// This stub knows only these four formats; DevExpress's DocumentFormat also has others, such
	/// as Doc, Html and OpenDocument text, which cannot be loaded or saved here.
	/// </summary>
	public enum DocumentFormat { Undefined, OpenXml, Rtf, PlainText }
	public enum DocumentCapability { Default, Disabled, Enabled, Hidden }
	public enum RichEditFormattingMarkVisibility { Auto, Visible, Hidden }

	public interface IRichEditControl
	{
		Document Document { get; }
		void ScrollToCaret();
	}

	public class DocumentCapabilitiesOptions
	{
		DocumentCapability undo;
		internal Action Changed;
		public DocumentCapability Undo { get => undo; set { undo = value; Changed?.Invoke(); } }
	}

	public class FormattingMarkVisibilityOptions
	{
		RichEditFormattingMarkVisibility paragraphMark;
		internal Action Changed;
		public RichEditFormattingMarkVisibility ParagraphMark { get => paragraphMark; set { paragraphMark = value; Changed?.Invoke(); } }
	}

	public class RichEditControlOptions
	{
		public DocumentCapabilitiesOptions DocumentCapabilities { get; } = new();
		public FormattingMarkVisibilityOptions FormattingMarkVisibility { get; } = new();
	}

	public class RichEditView
	{
		float zoom = 1;
		internal Action Changed;
		public float ZoomFactor { get => zoom; set { zoom = Math.Clamp(value, 0.1f, 5f); Changed?.Invoke(); } }
	}

	public class RichEditDocumentServer : IDisposable
	{
		public Document Document { get; } = new();
		public void LoadDocument(byte[] bytes) => Document.Load(bytes, DocumentFormat.Undefined);
		public void LoadDocument(byte[] bytes, DocumentFormat format) => Document.Load(bytes, format);
		public byte[] SaveDocument(DocumentFormat format) => Document.SaveDocument(format);
		/// <summary>
		/// Disposing does nothing in this stub, while DevExpress's server releases its document and
		/// resources when disposed.
		/// </summary>
		public void Dispose() { }
	}

	public class RichEditControl : Control, IRichEditControl
	{
		static RichEditControl() => Rtf.Init();

		readonly RichTextBox view;
		readonly Dictionary<Type, object> services = new();
		readonly Dictionary<(CharFormat, float), Font> fonts = new();
		bool updating, dirty;
		int typedTo = -1;

		public RichEditControl()
		{
			view = new RichTextBox { Dock = DockStyle.Fill, AcceptsTab = true, HideSelection = false, BorderStyle = BorderStyle.None, DetectUrls = false };
			var menu = new ContextMenuStrip();
			foreach (var (text, id) in new[] { ("Cut", RichEditCommandId.CutSelection), ("Copy", RichEditCommandId.CopySelection), ("Paste", RichEditCommandId.PasteSelection), ("Select All", RichEditCommandId.SelectAll) })
				menu.Items.Add(text, null, (s, e) => CreateCommand(id).Execute());
			view.ContextMenuStrip = menu;
			Controls.Add(view);
			services[typeof(IRichEditCommandFactoryService)] = new RichEditCommandFactoryService(this);
			Options.DocumentCapabilities.Changed = () =>
			{
				Document.UndoEnabled = Options.DocumentCapabilities.Undo != DocumentCapability.Disabled;
				if (!Document.UndoEnabled) Document.UndoStack.Clear();
			};
			Options.FormattingMarkVisibility.Changed = Render;
			ActiveView.Changed = Render;
			Document.Changed += OnDocumentChanged;
			Document.Updated += () => { if (dirty) Render(); };
			Document.Reloaded += Render;
			Document.SelectionSet += ShowSelection;
			view.KeyDown += ViewKeyDown;
			view.KeyPress += ViewKeyPress;
			view.KeyUp += (s, e) => OnKeyUp(e);
			view.SelectionChanged += ViewSelectionChanged;
			view.MouseUp += ViewSelectionChanged; // Mono's view raises no SelectionChanged for a word selected by double-click
			view.VisibleChanged += (s, e) => { if (view.Visible) Render(); }; // Mono's view loses its formatting when first shown
			view.MouseWheel += (s, e) =>
			{
				if (ModifierKeys == Keys.Control) ActiveView.ZoomFactor = MathF.Round(ActiveView.ZoomFactor + (e.Delta > 0 ? 0.1f : -0.1f), 1);
			};
			Render();
		}

		public Document Document { get; } = new();
		public RichEditControlOptions Options { get; } = new();
		public RichEditView ActiveView { get; } = new();
		// A read-only control still selects, copies and scrolls; the keys and menu items that edit
		// do nothing.
		public bool ReadOnly { get; set; }

		public T GetService<T>() where T : class => services.TryGetValue(typeof(T), out var s) ? (T)s : null;
		public void ReplaceService<T>(T service) where T : class => services[typeof(T)] = service;
		public RichEditCommand CreateCommand(RichEditCommandId id) => GetService<IRichEditCommandFactoryService>().CreateCommand(id);

		public void LoadDocument(byte[] bytes) => LoadDocument(bytes, DocumentFormat.Undefined);
		public void LoadDocument(byte[] bytes, DocumentFormat format) => Document.Load(bytes, format);
		public byte[] SaveDocument(DocumentFormat format) => Document.SaveDocument(format);
		/// <summary>
		/// The argument is ignored and the result is always true in this stub; in DevExpress the
		/// flag chooses whether a new document that cannot be created throws or makes the method
		/// return false.
		/// </summary>
		public bool CreateNewDocument(bool raiseInvalidOperation)
		{
			Document.Clear();
			Render();
			return true;
		}
		public void ScrollToCaret() => view.ScrollToCaret();
		internal void ShowMenuAtSelection(ContextMenuStrip menu) => menu.Show(view, view.GetPositionFromCharIndex(view.SelectionStart + view.SelectionLength) + new Size(0, view.Font.Height));

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			view.Focus();
		}
		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			view.BackColor = BackColor;
		}
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			view.ForeColor = ForeColor;
			Render();
		}

		bool ShowMarks => Options.FormattingMarkVisibility.ParagraphMark == RichEditFormattingMarkVisibility.Visible;

		// Model position to view position: a shown paragraph mark takes two characters in the view.
		int V(int p)
		{
			p = Math.Min(p, Document.Items.Count - 1);
			if (!ShowMarks) return p;
			int v = p;
			for (int i = 0; i < p; i++) if (Document.Items[i].IsMark && Document.Items[i].Obj is not TableCell) v++;
			return v;
		}
		int M(int v)
		{
			if (!ShowMarks) return v;
			int p = 0;
			for (int w = 0; p < Document.Items.Count - 1 && w < v; p++) w += Document.Items[p].IsMark && Document.Items[p].Obj is not TableCell ? 2 : 1;
			return p;
		}
		string ViewText(IEnumerable<Item> items) => string.Concat(items.Select(i => i.C switch
		{
			'\n' when i.Obj is TableCell cell => cell.Row.CellList[^1] == cell ? "\n" : "\t",
			'\n' => ShowMarks ? "\u00B6\n" : "\n",
			'\v' => "\n",
			'\uFFFC' => "\u25A1",
			_ => i.C.ToString(),
		}));

		Font FontOf(CharFormat f)
		{
			float zoom = ActiveView.ZoomFactor;
			if (!fonts.TryGetValue((f, zoom), out var font))
				fonts[(f, zoom)] = font = new Font(f.Font ?? Document.DefaultFont, (f.Size > 0 ? f.Size : Document.DefaultSize) * zoom,
					(f.Bold ? FontStyle.Bold : 0) | (f.Italic ? FontStyle.Italic : 0) | (f.Underline ? FontStyle.Underline : 0));
			return font;
		}

		void Render()
		{
			dirty = false;
			updating = true;
			view.Rtf = Rtf.Write(Document, 0, Document.Items.Count, true, ShowMarks, ActiveView.ZoomFactor, ForeColor);
			updating = false;
			ShowSelection();
		}

		void OnDocumentChanged(int s, List<Item> removed, int inserted)
		{
			static bool Structural(Item i) => i.IsMark && (i.Obj != null || i.Indent != 0);
			if (Document.InUpdate) dirty = true;
			else if (s + inserted >= Document.Items.Count || removed.Any(Structural) || Document.Items.Skip(s).Take(inserted).Any(Structural)) Render();
			else
			{
				updating = true;
				view.Select(V(s), ViewText(removed).Length);
				view.SelectedText = ViewText(Document.Items.Skip(s).Take(inserted));
				// Mono's view keeps formatting reliably only when the whole paragraph's runs are set again.
				int to = Math.Min(Document.NextMark(s + inserted) + 1, Document.Items.Count - 1);
				for (int i = Document.ParagraphStart(s), j; i < to; i = j)
				{
					for (j = i; j < to && Document.Items[j].F == Document.Items[i].F; j++) { }
					view.Select(V(i), V(j) - V(i));
					view.SelectionFont = FontOf(Document.Items[i].F);
				}
				updating = false;
				ShowSelection();
			}
		}

		void ShowSelection()
		{
			if (updating) return;
			var sel = Document.Selection;
			updating = true;
			view.Select(V(sel.Start.Pos), V(sel.End.Pos) - V(sel.Start.Pos));
			updating = false;
		}

		void ViewSelectionChanged(object sender, EventArgs e)
		{
			if (updating) return;
			Document.SetSelectionFromView(M(view.SelectionStart), M(view.SelectionStart + view.SelectionLength));
		}

		/// <summary>
		/// Only these shortcuts are bound in this stub; DevExpress's control handles many more,
		/// such as those for paragraph alignment and search.
		/// </summary>
		static readonly Dictionary<Keys, RichEditCommandId> KeyCommands = new()
		{
			[Keys.Control | Keys.C] = RichEditCommandId.CopySelection, [Keys.Control | Keys.Insert] = RichEditCommandId.CopySelection,
			[Keys.Control | Keys.X] = RichEditCommandId.CutSelection, [Keys.Shift | Keys.Delete] = RichEditCommandId.CutSelection,
			[Keys.Control | Keys.V] = RichEditCommandId.PasteSelection, [Keys.Shift | Keys.Insert] = RichEditCommandId.PasteSelection,
			[Keys.Control | Keys.A] = RichEditCommandId.SelectAll, [Keys.Control | Keys.Z] = RichEditCommandId.Undo, [Keys.Control | Keys.Y] = RichEditCommandId.Redo,
			[Keys.Tab] = RichEditCommandId.TabKey, [Keys.Control | Keys.B] = RichEditCommandId.ToggleFontBold,
			[Keys.Control | Keys.I] = RichEditCommandId.ToggleFontItalic, [Keys.Control | Keys.U] = RichEditCommandId.ToggleFontUnderline,
			[Keys.Control | Keys.Home] = RichEditCommandId.StartOfDocument, [Keys.Control | Keys.End] = RichEditCommandId.EndOfDocument,
			[Keys.Back] = RichEditCommandId.BackSpaceKey, [Keys.Delete] = RichEditCommandId.DeleteKey, [Keys.Enter] = RichEditCommandId.EnterKey,
			[Keys.Shift | Keys.Enter] = RichEditCommandId.InsertLineBreak, [Keys.Control | Keys.Back] = RichEditCommandId.DeleteWordBack,
			[Keys.Control | Keys.Delete] = RichEditCommandId.DeleteWord, [Keys.Control | Keys.Shift | Keys.D8] = RichEditCommandId.ToggleShowWhitespace,
		};
		static readonly RichEditCommandId[] ReadOnlyCommands = { RichEditCommandId.CopySelection, RichEditCommandId.SelectAll, RichEditCommandId.StartOfDocument, RichEditCommandId.EndOfDocument, RichEditCommandId.ToggleShowWhitespace };
		static readonly Keys[] Navigation = { Keys.Left, Keys.Right, Keys.Up, Keys.Down, Keys.PageUp, Keys.PageDown, Keys.Home, Keys.End, Keys.ControlKey, Keys.ShiftKey, Keys.Menu };

		void ViewKeyDown(object sender, KeyEventArgs e)
		{
			OnKeyDown(e);
			if (!e.Handled && KeyCommands.TryGetValue(e.KeyData, out var id))
			{
				e.Handled = true;
				if (!ReadOnly || ReadOnlyCommands.Contains(id)) CreateCommand(id).Execute();
			}
			else if (e.Control && !e.Alt && !Navigation.Contains(e.KeyCode)) e.Handled = true;
			if (e.Handled) e.SuppressKeyPress = true;
		}

		void ViewKeyPress(object sender, KeyPressEventArgs e)
		{
			OnKeyPress(e);
			bool handled = e.Handled;
			e.Handled = true;
			if (handled || ReadOnly || char.IsControl(e.KeyChar)) return;
			var sel = Document.Selection;
			Document.MergeNextEdit = sel.Length == 0 && sel.End.Pos == typedTo && !char.IsWhiteSpace(e.KeyChar);
			Document.Type(e.KeyChar.ToString());
			typedTo = Document.Selection.End.Pos;
		}

		// The editing behind the control's own keys and menu (the factory's default commands).
		internal void Run(RichEditCommandId id)
		{
			if (ReadOnly && !ReadOnlyCommands.Contains(id)) return;
			var d = Document;
			int s = d.Selection.Start.Pos, e = d.Selection.End.Pos;
			int WordStart(int p)
			{
				while (p > 0 && char.IsWhiteSpace(d.Items[p - 1].C) && !d.Items[p - 1].IsMark) p--;
				while (p > 0 && char.IsLetterOrDigit(d.Items[p - 1].C)) p--;
				return p == s && s > 0 ? s - 1 : p;
			}
			int WordEnd(int p)
			{
				while (p < d.Items.Count - 1 && char.IsLetterOrDigit(d.Items[p].C)) p++;
				while (p < d.Items.Count - 1 && char.IsWhiteSpace(d.Items[p].C) && !d.Items[p].IsMark) p++;
				return p == s ? s + 1 : p;
			}
			switch (id)
			{
				case RichEditCommandId.CutSelection:
					CreateCommand(RichEditCommandId.CopySelection).Execute();
					d.Type("");
					break;
				case RichEditCommandId.PasteSelection:
					if (Clipboard.GetDataObject()?.GetData(OfficeDataFormats.Rtf) is string rtf) d.Type(null, Rtf.Read(rtf));
					else if (Clipboard.ContainsText()) d.Type(Clipboard.GetText());
					break;
				case RichEditCommandId.SelectAll: d.Selection = d.CreateRange(0, d.Items.Count - 1); break;
				case RichEditCommandId.Undo: d.Undo(); break;
				case RichEditCommandId.Redo: d.Undo(true); break;
				case RichEditCommandId.StartOfDocument: d.Selection = d.CreateRange(0, 0); break;
				case RichEditCommandId.BackSpaceKey when e == s: d.Delete(d.CreateRange(s - 1, s > 0 ? 1 : 0)); break;
				case RichEditCommandId.DeleteKey when e == s: d.Delete(d.CreateRange(s, 1)); break;
				case RichEditCommandId.BackSpaceKey or RichEditCommandId.DeleteKey: d.Type(""); break;
				case RichEditCommandId.DeleteWordBack: d.Delete(d.CreateRange(WordStart(s), s - WordStart(s))); break;
				case RichEditCommandId.DeleteWord: d.Delete(d.CreateRange(s, WordEnd(s) - s)); break;
				case RichEditCommandId.EnterKey: d.Type("\n"); break;
				case RichEditCommandId.InsertLineBreak: d.Type("\v"); break;
				case RichEditCommandId.ToggleShowWhitespace:
					Options.FormattingMarkVisibility.ParagraphMark = ShowMarks ? RichEditFormattingMarkVisibility.Hidden : RichEditFormattingMarkVisibility.Visible;
					break;
			}
			ScrollToCaret();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) foreach (var f in fonts.Values) f.Dispose();
			base.Dispose(disposing);
		}
	}
}

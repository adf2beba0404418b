// Stands in for DevExpress's rich-text document model (DevExpress.XtraRichEdit.API.Native).
// A sub-document is a flat list of items, one per position: a character, a tab, a line break ('\v'),
// an inline image ('\uFFFC') or a paragraph mark ('\n'). The last mark of a section holds its Section,
// the mark ending a table cell holds its TableCell (cells hold one paragraph). Positions and ranges are
// tracked and follow every edit; the body keeps an undo history of its edits.
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.Office.History;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Model;

namespace DevExpress.XtraRichEdit.API.Native
{
	public enum SubDocumentType { Main, Header, Footer, Comment }
	public enum HeaderFooterType { Primary, First, Even }
	public enum SectionStartType { NextPage, Continuous }
	public enum InsertOptions { KeepSourceFormatting, MatchDestinationFormatting }
	[Flags] public enum SearchOptions { None = 0, CaseSensitive = 1, WholeWord = 2 }
	public enum SearchDirection { Forward, Backward }
	public enum UnderlineType { None, Single }
	public enum BorderLineStyle { None, Single }
	public enum AutoFitBehaviorType { AutoFitToContents, AutoFitToWindow, FixedColumnWidth }

	internal sealed record CharFormat(bool Bold = false, bool Italic = false, bool Underline = false, string Font = null, float Size = 0)
	{
		public static readonly CharFormat Default = new();
	}

	internal readonly record struct Item(char C, CharFormat F, object Obj = null, int Indent = 0)
	{
		public bool IsMark => C == '\n';
	}

	internal sealed record InlineImage(byte[] Png, int Width, int Height);

	public class DocumentPosition : IComparable<DocumentPosition>, IComparable
	{
		internal int Pos;
		internal bool Right;
		internal readonly SubDocument Doc;
		internal DocumentPosition(SubDocument doc, int pos, bool right)
		{
			Doc = doc; Pos = pos; Right = right;
			doc.Track(this);
		}
		public int ToInt() => Pos;
		public int CompareTo(DocumentPosition other) => Pos.CompareTo(other.Pos);
		int IComparable.CompareTo(object other) => CompareTo((DocumentPosition)other);
		public override string ToString() => Pos.ToString();
	}

	public class DocumentRange
	{
		internal DocumentRange(SubDocument doc, int start, int end, bool collapsedCaret = false)
		{
			Start = new DocumentPosition(doc, start, collapsedCaret && start == end);
			End = new DocumentPosition(doc, end, true);
		}
		public DocumentPosition Start { get; }
		public DocumentPosition End { get; }
		public int Length => Math.Max(0, End.Pos - Start.Pos);
		public SubDocument BeginUpdateDocument() => Start.Doc;
		/// <summary>
		/// This body is empty, unlike DevExpress, where EndUpdateDocument closes the update that
		/// BeginUpdateDocument opened; here BeginUpdateDocument only returns the range's own
		/// sub-document, so there is nothing to close.
		/// </summary>
		public void EndUpdateDocument(SubDocument document) { }
		public override string ToString() => $"[{Start.Pos}, {End.Pos})";
	}

	public class SubDocument
	{
		internal List<Item> Items = new() { new Item('\n', CharFormat.Default) };
		internal readonly SubDocumentType Type;
		internal readonly Document Owner;
		internal readonly List<Comment> CommentList = new();
		readonly List<WeakReference<DocumentPosition>> tracked = new();
		int trackLimit = 64;
		// start, removed items, inserted count: raised after every change of the items
		internal event Action<int, List<Item>, int> Changed;

		internal SubDocument(SubDocumentType type, Document owner)
		{
			Type = type;
			Owner = owner ?? (Document)this;
		}

		public SubDocumentType GetSubDocumentType() => Type;
		public DocumentRange Range => new(this, 0, Items.Count);
		public DocumentPosition CreatePosition(int position) => new(this, Clamp(position), false);
		public DocumentRange CreateRange(int start, int length)
		{
			int s = Clamp(start);
			return new DocumentRange(this, s, Clamp(s + Math.Max(0, length)));
		}
		public DocumentRange CreateRange(DocumentPosition start, int length) => CreateRange(start.Pos, length);
		public ParagraphCollection Paragraphs => new(this);
		public TableCollection Tables => new(this);
		public ImageCollection Images => new(this);
		public CommentCollection Comments => new(this);

		internal int Clamp(int p) => Math.Clamp(p, 0, Items.Count);
		internal string Text => string.Create(Items.Count, Items, (span, items) => { for (int i = 0; i < span.Length; i++) span[i] = items[i].C; });

		// Plain text, one character per position; the sub-document's final paragraph mark is left out.
		public string GetText(DocumentRange range)
		{
			int s = Clamp(range.Start.Pos), e = Math.Min(Clamp(range.End.Pos), Items.Count - 1);
			var sb = new StringBuilder(Math.Max(0, e - s));
			for (int i = s; i < e; i++) sb.Append(Items[i].C);
			return sb.ToString();
		}

		public string GetRtfText(DocumentRange range) => Rtf.Write(this, Clamp(range.Start.Pos), Clamp(range.End.Pos));

		public DocumentRange InsertText(DocumentPosition position, string text) => InsertText(Clamp(position.Pos), text, false);
		public DocumentRange InsertSingleLineText(DocumentPosition position, string text) => InsertText(Clamp(position.Pos), text, true);

		internal DocumentRange InsertText(int p, string text, bool singleLine)
		{
			p = Math.Min(p, Items.Count - 1);
			text = (text ?? "").Replace("\r\n", "\n").Replace('\r', '\n');
			if (singleLine) text = text.Replace('\n', ' ');
			var f = FormatAt(p);
			bool inCell = InCell(p);
			int indent = Items[NextMark(p)].Indent;
			var items = new List<Item>(text.Length);
			foreach (char c in text)
				items.Add(c == '\n' && !inCell ? new Item('\n', f, null, indent) : new Item(c == '\n' ? '\v' : c, f));
			Splice(p, 0, items);
			return new DocumentRange(this, p, p + items.Count);
		}

		internal virtual CharFormat FormatAt(int p)
		{
			if (p > 0 && !Items[p - 1].IsMark) return Items[p - 1].F;
			return Items[Math.Min(p, Items.Count - 1)].F;
		}

		internal int NextMark(int p)
		{
			while (p < Items.Count - 1 && !Items[p].IsMark) p++;
			return Math.Min(p, Items.Count - 1);
		}
		internal int ParagraphStart(int p)
		{
			while (p > 0 && !Items[p - 1].IsMark) p--;
			return p;
		}
		internal bool InCell(int p) => Items[NextMark(p)].Obj is TableCell;

		// The final paragraph mark stays: when the range takes it, the mark before the range goes instead,
		// so the last paragraph joins the one before it.
		public void Delete(DocumentRange range)
		{
			int s = Clamp(range.Start.Pos), e = Clamp(range.End.Pos);
			if (e == Items.Count && e > s && --e == s && s > 0 && Items[s - 1].IsMark && Items[s - 1].Obj == null) s--;
			if (e > s) Splice(s, e - s, Array.Empty<Item>());
		}

		public DocumentRange Replace(DocumentRange range, string text)
		{
			int s = Clamp(range.Start.Pos), e = Math.Min(Clamp(range.End.Pos), Items.Count - 1);
			var f = e > s ? Items[s].F : FormatAt(s);
			var items = (text ?? "").Replace("\r\n", "\n").Select(c => c == '\n' ? new Item(InCell(s) ? '\v' : '\n', f) : new Item(c, f)).ToList();
			Splice(s, e - s, items);
			return range;
		}

		public CharacterProperties BeginUpdateCharacters(DocumentRange range) => new(this, range);
		/// <summary>
		/// This body is empty because each property setter already writes its change into the
		/// items; DevExpress ends the character update with this call.
		/// </summary>
		public void EndUpdateCharacters(CharacterProperties properties) { }

		public DocumentRange InsertDocumentContent(DocumentPosition position, DocumentRange source, InsertOptions options = InsertOptions.KeepSourceFormatting)
		{
			var src = source.Start.Doc;
			int p = Math.Min(Clamp(position.Pos), Items.Count - 1), s = src.Clamp(source.Start.Pos), e = src.Clamp(source.End.Pos);
			var items = CopyItems(src, s, e, false);
			Splice(p, 0, items);
			CopyComments(src, s, e, p);
			return new DocumentRange(this, p, p + items.Count);
		}

		// Copies items for another place: sections are dropped (or copied without headers), tables are
		// rebuilt, and default fonts of the source are written out when the target's differ.
		internal List<Item> CopyItems(SubDocument src, int s, int e, bool keepSections)
		{
			var map = new Dictionary<object, object>();
			bool resolve = src.Owner.DefaultFont != Owner.DefaultFont || src.Owner.DefaultSize != Owner.DefaultSize;
			var list = new List<Item>(e - s);
			for (int i = s; i < e; i++)
			{
				var it = src.Items[i];
				var f = resolve ? it.F with { Font = it.F.Font ?? src.Owner.DefaultFont, Size = it.F.Size > 0 ? it.F.Size : src.Owner.DefaultSize } : it.F;
				object obj = it.Obj switch
				{
					Section sec => keepSections ? new Section((Document)this) { StartType = sec.StartType, Margins = sec.Margins.Clone(), PageNumbering = sec.PageNumbering.Clone() } : null,
					TableCell cell => CopyCell(cell, map),
					_ => it.Obj,
				};
				list.Add(it with { F = f, Obj = obj });
			}
			return list;
		}

		TableCell CopyCell(TableCell cell, Dictionary<object, object> map)
		{
			if (!map.TryGetValue(cell.Row.Table, out var t)) map[cell.Row.Table] = t = new Table(this) { Style = cell.Row.Table.Style };
			if (!map.TryGetValue(cell.Row, out var r)) { map[cell.Row] = r = new TableRow((Table)t); ((Table)t).RowList.Add((TableRow)r); }
			var c = new TableCell((TableRow)r);
			((TableRow)r).CellList.Add(c);
			return c;
		}

		internal void CopyComments(SubDocument src, int s, int e, int at)
		{
			foreach (var c in src.CommentList.ToList())
			{
				if (c.Range.Start.Pos < s || c.Range.End.Pos > e || src == this) continue;
				var copy = new Comment(CreateRange(at + c.Range.Start.Pos - s, c.Range.Length), c.Author, (Document)Owner) { Date = c.Date };
				copy.Body.Items = copy.Body.CopyItems(c.Body, 0, c.Body.Items.Count, false);
				CommentList.Add(copy);
			}
		}

		public ISearchResult StartSearch(string text, SearchOptions options, SearchDirection direction, DocumentRange range)
		{
			var comparison = options.HasFlag(SearchOptions.CaseSensitive) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			bool whole = options.HasFlag(SearchOptions.WholeWord);
			return new SearchResult(this, range, direction == SearchDirection.Backward, (all, from, to, back) =>
			{
				if (string.IsNullOrEmpty(text)) return null;
				int i = back ? to - text.Length : from;
				while (i >= from && i + text.Length <= to)
				{
					i = back ? all.LastIndexOf(text, i + text.Length - 1, i + text.Length - from, comparison) : all.IndexOf(text, i, to - i, comparison);
					if (i < 0) return null;
					if (!whole || (!IsWordChar(all, i - 1) && !IsWordChar(all, i + text.Length))) return (i, text.Length);
					i += back ? -1 : 1;
				}
				return null;
			});
		}

		public ISearchResult StartSearch(Regex regex, DocumentRange range) => new SearchResult(this, range, false, (all, from, to, back) =>
		{
			for (var m = regex.Match(all[..to], from); m.Success; m = m.NextMatch())
				if (m.Length > 0) return (m.Index, m.Length);
			return null;
		});

		static bool IsWordChar(string s, int i) => i >= 0 && i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_');

		internal void Track(DocumentPosition p)
		{
			if (tracked.Count >= trackLimit)
			{
				tracked.RemoveAll(w => !w.TryGetTarget(out _));
				trackLimit = Math.Max(64, tracked.Count * 2);
			}
			tracked.Add(new WeakReference<DocumentPosition>(p));
		}

		// The one primitive every edit goes through: replaces r items at s, moves the tracked positions.
		internal void Splice(int s, int r, IList<Item> insert)
		{
			var removed = Items.GetRange(s, r);
			Items.RemoveRange(s, r);
			Items.InsertRange(s, insert);
			int n = insert.Count;
			foreach (var w in tracked)
			{
				if (!w.TryGetTarget(out var p) || p.Pos < s) continue;
				if (p.Pos > s + r || (r > 0 && p.Pos == s + r)) p.Pos += n - r;
				else p.Pos = p.Right ? s + n : s;
			}
			if (Owner == this) Owner.Record(new UndoOp(s, removed, n, false));
			Changed?.Invoke(s, removed, n);
		}

		// Replaces items by same-length ones (formatting); positions stay.
		internal void Reformat(int s, IList<Item> items)
		{
			var old = Items.GetRange(s, items.Count);
			for (int i = 0; i < items.Count; i++) Items[s + i] = items[i];
			if (Owner == this) Owner.Record(new UndoOp(s, old, items.Count, true));
			Changed?.Invoke(s, old, items.Count);
		}

		internal void ResetTracking()
		{
			foreach (var w in tracked)
				if (w.TryGetTarget(out var p)) p.Pos = Math.Min(p.Pos, Items.Count);
		}

		internal Dictionary<object, int> ObjectPositions()
		{
			var d = new Dictionary<object, int>();
			for (int i = 0; i < Items.Count; i++)
				if (Items[i].Obj != null) d[Items[i].Obj] = i;
			return d;
		}
		internal int IndexOfObject(object o) => Items.FindIndex(i => i.Obj == o);
	}

	public class Document : SubDocument
	{
		internal string DefaultFont = "Calibri";
		internal float DefaultSize = 11;
		internal CharFormat InputFormat;
		internal readonly List<TableStyle> Styles = new();
		List<DocumentRange> selections;
		internal readonly Stack<List<UndoOp>> UndoStack = new(), RedoStack = new();
		List<UndoOp> openStep;
		int updateDepth, groupDepth;
		bool replaying;
		internal bool UndoEnabled = true, MergeNextEdit;
		internal event Action SelectionSet, Updated, Reloaded;

		public Document() : base(SubDocumentType.Main, null)
		{
			Items[0] = Items[0] with { Obj = new Section(this) };
			selections = new() { new DocumentRange(this, 0, 0, true) };
		}

		public CharacterProperties DefaultCharacterProperties => new(this, null);
		public bool DifferentOddAndEvenPages { get; set; }
		public SectionCollection Sections => new(ObjectPositions().Where(kv => kv.Key is Section).OrderBy(kv => kv.Value).Select(kv => (Section)kv.Key).ToList());
		public TableStyleCollection TableStyles => new(this);
		public byte[] OpenXmlBytes => Docx.Save(this);

		public DocumentRange Selection
		{
			get => selections[0];
			set
			{
				selections = new() { new DocumentRange(this, Clamp(value.Start.Pos), Clamp(value.End.Pos), true) };
				InputFormat = null;
				SelectionSet?.Invoke();
			}
		}
		public SelectionCollection Selections => new(selections);
		public DocumentPosition CaretPosition
		{
			get => new(this, Selection.End.Pos, false);
			set => Selection = new DocumentRange(this, Clamp(value.Pos), Clamp(value.Pos));
		}
		internal void SetSelectionFromView(int start, int end)
		{
			selections = new() { new DocumentRange(this, Clamp(start), Clamp(end), true) };
			InputFormat = null;
		}

		internal override CharFormat FormatAt(int p) => InputFormat != null && p == Selection.End.Pos ? InputFormat : base.FormatAt(p);

		/// <summary>
		/// This body is empty, unlike DevExpress, where this call makes the given sub-document,
		/// such as a header, the one the editor works on; here the body always stays the one the
		/// editor works on.
		/// </summary>
		public void ChangeActiveDocument(SubDocument document) { } // the view edits only the body
		public void BeginUpdate() => updateDepth++;
		public void EndUpdate()
		{
			if (updateDepth == 0 || --updateDepth > 0) return;
			openStep = null;
			Updated?.Invoke();
		}
		internal bool InUpdate => updateDepth > 0;

		// Edits made in the action are one undo step.
		internal void Edit(Action action)
		{
			groupDepth++;
			try { action(); }
			finally { if (--groupDepth == 0 && updateDepth == 0) openStep = null; }
		}

		// Typing: the text (or pasted items) replaces the selection and the caret goes after it.
		internal void Type(string text, List<Item> items = null) => Edit(() =>
		{
			int s = Selection.Start.Pos;
			var f = FormatAt(s);
			Delete(Selection);
			if (items != null)
			{
				bool cell = InCell(s);
				Splice(s, 0, items.Select(i => i.IsMark && cell ? i with { C = '\v' } : i).ToList());
			}
			else if (text.Length > 0)
			{
				InputFormat = f;
				InsertText(s, text, false);
			}
			Selection = CreateRange(s + (items?.Count ?? text.Length), 0);
		});

		// Moves the left indent of the selected paragraphs.
		internal void Indent(int twips) => Edit(() =>
		{
			for (int m = NextMark(Selection.Start.Pos); ; m = NextMark(m + 1))
			{
				if (Items[m].Obj is not TableCell) Reformat(m, new[] { Items[m] with { Indent = Math.Max(0, Items[m].Indent + twips) } });
				if (m >= Selection.End.Pos - 1 || m >= Items.Count - 1) break;
			}
		});

		public DocumentRange AppendText(string text) => InsertText(Items.Count - 1, text, false);

		public Section AppendSection()
		{
			var last = (Section)Items[^1].Obj;
			var section = new Section(this) { StartType = last.StartType, Margins = last.Margins.Clone() };
			Splice(Items.Count, 0, new[] { new Item('\n', Items[^1].F, section) });
			return section;
		}

		// Content ending in a paragraph mark goes after the final paragraph: that mark becomes plain, the
		// first section of the content continues the document's last section and later ones are added.
		// Other content joins the last paragraph.
		public DocumentRange AppendDocumentContent(DocumentRange range, InsertOptions options = InsertOptions.KeepSourceFormatting)
		{
			var src = range.Start.Doc;
			int s = src.Clamp(range.Start.Pos), e = src.Clamp(range.End.Pos);
			if (e <= s || !src.Items[e - 1].IsMark) return InsertDocumentContent(CreatePosition(Items.Count - 1), range, options);
			var items = CopyItems(src, s, e, true);
			if (items[^1].Obj is TableCell) items.Add(new Item('\n', items[^1].F));
			var last = (Section)Items[^1].Obj;
			int first = items.FindIndex(i => i.Obj is Section);
			if (first < 0) first = items.Count - 1;
			items[first] = items[first] with { Obj = last };
			if (first < items.Count - 1 && items[^1].Obj is not Section)
				items[^1] = items[^1] with { Obj = new Section(this) { StartType = last.StartType, Margins = last.Margins.Clone() } };
			int at = Items.Count;
			Splice(at - 1, 1, new[] { Items[^1] with { Obj = null } }.Concat(items).ToList());
			CopyComments(src, s, e, at);
			return CreateRange(at, items.Count);
		}

		/// <summary>
		/// The format argument is ignored and DOCX bytes are always returned, unlike DevExpress,
		/// which saves in the format asked for.
		/// </summary>
		public byte[] SaveDocument(DocumentFormat format) => Docx.Save(this); // the program saves DOCX only

		internal void Load(byte[] bytes, DocumentFormat format)
		{
			if (format == DocumentFormat.Undefined)
				format = bytes.Length > 1 && bytes[0] == 'P' && bytes[1] == 'K' ? DocumentFormat.OpenXml
					: Encoding.ASCII.GetString(bytes, 0, Math.Min(bytes.Length, 6)).StartsWith("{\\rtf") ? DocumentFormat.Rtf : DocumentFormat.PlainText;
			Clear();
			if (format == DocumentFormat.OpenXml) Docx.Load(this, bytes);
			else
			{
				var items = format == DocumentFormat.Rtf ? Rtf.Read(Encoding.Latin1.GetString(bytes)) : new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF').Replace("\r\n", "\n").Replace('\r', '\n').Select(c => new Item(c, CharFormat.Default)).ToList();
				if (items.Count == 0 || !items[^1].IsMark) items.Add(new Item('\n', CharFormat.Default));
				items[^1] = items[^1] with { Obj = new Section(this) };
				Items = items;
			}
			ResetTracking();
			Reloaded?.Invoke();
		}

		internal void Clear()
		{
			Items = new() { new Item('\n', CharFormat.Default, new Section(this)) };
			CommentList.Clear();
			Styles.Clear();
			DifferentOddAndEvenPages = false;
			DefaultFont = "Calibri";
			DefaultSize = 11;
			UndoStack.Clear();
			RedoStack.Clear();
			ResetTracking();
			selections = new() { new DocumentRange(this, 0, 0, true) };
		}

		internal void Record(UndoOp op)
		{
			if (!UndoEnabled) return;
			if (!replaying) RedoStack.Clear();
			if (openStep == null)
			{
				if (MergeNextEdit && UndoStack.Count > 0) openStep = UndoStack.Peek();
				else UndoStack.Push(openStep = new List<UndoOp>());
			}
			openStep.Add(op);
			if (updateDepth == 0 && groupDepth == 0) openStep = null;
			MergeNextEdit = false;
		}

		internal bool Undo(bool redo = false)
		{
			var from = redo ? RedoStack : UndoStack;
			if (from.Count == 0) return false;
			var ops = from.Pop();
			replaying = true;
			BeginUpdate();
			var inverse = openStep = new List<UndoOp>();
			int caret = 0;
			for (int i = ops.Count - 1; i >= 0; i--)
			{
				var op = ops[i];
				if (op.Format) Reformat(op.Start, op.Removed);
				else Splice(op.Start, op.Inserted, op.Removed);
				caret = op.Start + op.Removed.Count;
			}
			(redo ? UndoStack : RedoStack).Push(inverse);
			EndUpdate();
			replaying = false;
			Selection = CreateRange(caret, 0);
			return true;
		}
	}

	public class SelectionCollection : IEnumerable<DocumentRange>
	{
		readonly List<DocumentRange> list;
		internal SelectionCollection(List<DocumentRange> list) => this.list = list;
		public int Count => list.Count;
		public DocumentRange this[int index] => list[index];
		public void Add(DocumentRange range) => list.Add(range);
		public IEnumerator<DocumentRange> GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class CharacterProperties
	{
		readonly SubDocument doc;
		readonly DocumentRange range;
		internal CharacterProperties(SubDocument doc, DocumentRange range)
		{
			this.doc = doc;
			this.range = range;
		}
		public bool? Bold { get => (bool?)Get(f => f.Bold); set => Set(f => f with { Bold = value ?? false }); }
		public bool? Italic { get => (bool?)Get(f => f.Italic); set => Set(f => f with { Italic = value ?? false }); }
		public UnderlineType? Underline
		{
			get => Get(f => f.Underline) is bool u ? (u ? UnderlineType.Single : UnderlineType.None) : null;
			set => Set(f => f with { Underline = value == UnderlineType.Single });
		}
		public string FontName
		{
			get => range == null ? doc.Owner.DefaultFont : (string)Get(f => f.Font ?? doc.Owner.DefaultFont);
			set { if (range == null) doc.Owner.DefaultFont = value; else Set(f => f with { Font = value }); }
		}
		public float? FontSize
		{
			get => range == null ? doc.Owner.DefaultSize : (float?)Get(f => f.Size > 0 ? f.Size : doc.Owner.DefaultSize);
			set { if (range == null) doc.Owner.DefaultSize = value ?? 11; else Set(f => f with { Size = value ?? 0 }); }
		}

		object Get(Func<CharFormat, object> get)
		{
			var values = Span().Select(i => get(i.F)).Distinct().ToList();
			return values.Count == 1 ? values[0] : null;
		}
		IEnumerable<Item> Span() => range == null ? Enumerable.Empty<Item>() : doc.Items.Skip(range.Start.Pos).Take(range.Length).Where(i => !i.IsMark);
		void Set(Func<CharFormat, CharFormat> change)
		{
			if (range == null || range.Length == 0) return;
			int s = doc.Clamp(range.Start.Pos), e = doc.Clamp(range.End.Pos);
			doc.Reformat(s, doc.Items.GetRange(s, e - s).Select(i => i.IsMark ? i : i with { F = change(i.F) }).ToList());
		}
	}

	public interface ISearchResult
	{
		bool FindNext();
		DocumentRange CurrentResult { get; }
	}

	internal sealed class SearchResult : ISearchResult
	{
		readonly SubDocument doc;
		readonly DocumentRange scope;
		readonly DocumentPosition cursor;
		readonly bool back;
		readonly Func<string, int, int, bool, (int Start, int Length)?> find;
		internal SearchResult(SubDocument doc, DocumentRange scope, bool back, Func<string, int, int, bool, (int, int)?> find)
		{
			this.doc = doc; this.scope = scope; this.back = back; this.find = find;
			cursor = new DocumentPosition(doc, back ? scope.End.Pos : scope.Start.Pos, !back);
		}
		public DocumentRange CurrentResult { get; private set; }
		public bool FindNext()
		{
			int from = doc.Clamp(scope.Start.Pos), to = doc.Clamp(scope.End.Pos);
			var m = back ? find(doc.Text, from, Math.Min(to, cursor.Pos), true) : find(doc.Text, Math.Max(from, cursor.Pos), to, false);
			if (m == null || m.Value.Start + m.Value.Length > to) return false;
			CurrentResult = doc.CreateRange(m.Value.Start, m.Value.Length);
			cursor.Pos = back ? m.Value.Start : m.Value.Start + m.Value.Length;
			return true;
		}
	}

	public class Paragraph
	{
		internal Paragraph(DocumentRange range) => Range = range;
		public DocumentRange Range { get; }
	}

	public class ParagraphCollection
	{
		readonly SubDocument doc;
		internal ParagraphCollection(SubDocument doc) => this.doc = doc;
		public Paragraph Append()
		{
			int p = doc.Items.Count - 1;
			doc.Splice(p, 0, new[] { doc.Items[p] with { Obj = null } });
			return new Paragraph(doc.CreateRange(p + 1, 1));
		}
		public Paragraph Get(DocumentPosition position)
		{
			int p = Math.Min(doc.Clamp(position.Pos), doc.Items.Count - 1), s = doc.ParagraphStart(p);
			return new Paragraph(doc.CreateRange(s, doc.NextMark(p) + 1 - s));
		}
	}

	public class ImageCollection
	{
		readonly SubDocument doc;
		internal ImageCollection(SubDocument doc) => this.doc = doc;
		public void Insert(DocumentPosition position, System.Drawing.Image image)
		{
			using var ms = new MemoryStream();
			image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
			int p = Math.Min(doc.Clamp(position.Pos), doc.Items.Count - 1);
			doc.Splice(p, 0, new[] { new Item('\uFFFC', doc.FormatAt(p), new InlineImage(ms.ToArray(), image.Width, image.Height)) });
		}
	}

	public class Section
	{
		internal readonly Document Doc;
		internal readonly Dictionary<HeaderFooterType, SubDocument> Headers = new(), Footers = new();
		internal Section(Document doc) => Doc = doc;
		public SectionStartType StartType { get; set; }
		// Page margins in twips.
		public PageMargins Margins { get; set; } = new() { Left = 1800, Right = 1800, Top = 1440, Bottom = 1440 };
		public SectionPageNumbering PageNumbering { get; internal set; } = new();
		public DocumentRange Range
		{
			get
			{
				int end = Doc.IndexOfObject(this), start = end;
				while (start > 0 && Doc.Items[start - 1].Obj is not Section) start--;
				return Doc.CreateRange(start, end + 1 - start);
			}
		}
		Section Previous
		{
			get
			{
				var all = Doc.Sections.ToList();
				int i = all.IndexOf(this);
				return i > 0 ? all[i - 1] : null;
			}
		}

		public bool HasHeader(HeaderFooterType type) => Headers.ContainsKey(type) || (Previous?.HasHeader(type) ?? false);
		public bool HasFooter(HeaderFooterType type) => Footers.ContainsKey(type) || (Previous?.HasFooter(type) ?? false);
		public SubDocument BeginUpdateHeader(HeaderFooterType type = HeaderFooterType.Primary) => Own(Headers, type, true);
		public SubDocument BeginUpdateFooter(HeaderFooterType type = HeaderFooterType.Primary) => Own(Footers, type, false);
		/// <summary>
		/// These two bodies are empty, unlike DevExpress, where they end the header or footer
		/// update. Here BeginUpdateHeader and BeginUpdateFooter only return the section's own
		/// sub-document, so there is nothing to end.
		/// </summary>
		public void EndUpdateHeader(SubDocument header) { }
		public void EndUpdateFooter(SubDocument footer) { }
		public void UnlinkHeaderFromPrevious(HeaderFooterType type = HeaderFooterType.Primary) => Own(Headers, type, true);
		public void UnlinkFooterFromPrevious(HeaderFooterType type = HeaderFooterType.Primary) => Own(Footers, type, false);

		// A section without its own header or footer shows the previous section's; editing one gives
		// the section its own copy.
		SubDocument Own(Dictionary<HeaderFooterType, SubDocument> own, HeaderFooterType type, bool header)
		{
			if (own.TryGetValue(type, out var sub)) return sub;
			sub = new SubDocument(header ? SubDocumentType.Header : SubDocumentType.Footer, Doc);
			var inherited = Previous;
			while (inherited != null && !(header ? inherited.Headers : inherited.Footers).ContainsKey(type)) inherited = inherited.Previous;
			if (inherited != null)
			{
				var from = (header ? inherited.Headers : inherited.Footers)[type];
				sub.Items = sub.CopyItems(from, 0, from.Items.Count, false);
			}
			return own[type] = sub;
		}
	}

	// How a section numbers its pages (w:pgNumType): the format, and either continuing from the
	// previous section or starting at FirstPageNumber.
	public class SectionPageNumbering
	{
		public DevExpress.Office.NumberConverters.NumberingFormat NumberingFormat { get; set; }
		public bool ContinueNumbering { get; set; } = true;
		public int FirstPageNumber { get; set; } = 1;
		internal SectionPageNumbering Clone() => (SectionPageNumbering)MemberwiseClone();
	}

	public class SectionCollection : IEnumerable<Section>
	{
		readonly List<Section> list;
		internal SectionCollection(List<Section> list) => this.list = list;
		public int Count => list.Count;
		public Section this[int index] => list[index];
		public IEnumerator<Section> GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class Comment
	{
		internal readonly SubDocument Body;
		internal Comment(DocumentRange range, string author, Document owner)
		{
			Range = range;
			Author = author;
			Body = new SubDocument(SubDocumentType.Comment, owner);
		}
		public DocumentRange Range { get; }
		public string Author { get; set; }
		public DateTime Date { get; set; } = DateTime.Now;
		public SubDocument BeginUpdate() => Body;
		/// <summary>
		/// This body is empty, unlike DevExpress, where it ends the update of the comment's content
		/// that BeginUpdate started.
		/// </summary>
		public void EndUpdate(SubDocument document) { }
	}

	public class CommentCollection : IEnumerable<Comment>
	{
		readonly SubDocument doc;
		internal CommentCollection(SubDocument doc) => this.doc = doc;
		public int Count => doc.CommentList.Count;
		public Comment this[int index] => doc.CommentList[index];
		public Comment Create(DocumentRange range, string author)
		{
			var c = new Comment(doc.CreateRange(range.Start.Pos, range.Length), author, doc.Owner);
			doc.CommentList.Add(c);
			return c;
		}
		public IEnumerator<Comment> GetEnumerator() => doc.CommentList.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class TableBorder
	{
		public BorderLineStyle LineStyle { get; set; } = BorderLineStyle.Single;
	}
	public class TableBorders
	{
		public TableBorder Top { get; } = new();
		public TableBorder Bottom { get; } = new();
		public TableBorder Left { get; } = new();
		public TableBorder Right { get; } = new();
	}
	public class TableStyle
	{
		public string Name { get; set; }
		public TableBorders TableBorders { get; } = new();
	}
	public class TableStyleCollection
	{
		readonly Document doc;
		internal TableStyleCollection(Document doc) => this.doc = doc;
		public TableStyle CreateNew() => new() { Name = "Table Style " + (doc.Styles.Count + 1) };
		public void Add(TableStyle style) => doc.Styles.Add(style);
	}

	public class Table
	{
		internal readonly SubDocument Doc;
		internal readonly List<TableRow> RowList = new();
		internal Table(SubDocument doc) => Doc = doc;
		public TableStyle Style { get; set; }
		public TableCell this[int row, int column] => Rows[row].Cells[column];
		public TableRowCollection Rows => new(this);
		/// <summary>
		/// These bodies are empty, unlike DevExpress, where changes made between the two calls are
		/// grouped into one update. Here each table change goes into the items as soon as it is
		/// made.
		/// </summary>
		public void BeginUpdate() { }
		public void EndUpdate() { }
	}

	public class TableRow
	{
		internal readonly Table Table;
		internal readonly List<TableCell> CellList = new();
		internal TableRow(Table table) => Table = table;
		public TableCellCollection Cells => new(CellList.Where(c => Table.Doc.IndexOfObject(c) >= 0).ToList());
	}

	public class TableCell
	{
		internal readonly TableRow Row;
		internal TableCell(TableRow row) => Row = row;
		SubDocument Doc => Row.Table.Doc;
		public DocumentRange Range => Content(1);
		public DocumentRange ContentRange => Content(0);
		DocumentRange Content(int withMark)
		{
			int mark = Doc.IndexOfObject(this), start = Doc.ParagraphStart(mark);
			return Doc.CreateRange(start, mark - start + withMark);
		}
	}

	public class TableCellCollection : IEnumerable<TableCell>
	{
		readonly List<TableCell> list;
		internal TableCellCollection(List<TableCell> list) => this.list = list;
		public int Count => list.Count;
		public TableCell this[int index] => list[index];
		public IEnumerator<TableCell> GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class TableRowCollection : IEnumerable<TableRow>
	{
		readonly Table table;
		internal TableRowCollection(Table table) => this.table = table;
		List<TableRow> Live => table.RowList.Where(r => r.Cells.Count > 0).ToList();
		public int Count => Live.Count;
		public TableRow this[int index] => Live[index];
		public TableRow Append()
		{
			var last = Live[^1];
			var row = new TableRow(table);
			table.RowList.Add(row);
			int at = table.Doc.IndexOfObject(last.CellList.Last(c => table.Doc.IndexOfObject(c) >= 0)) + 1;
			var cells = last.Cells.Select(_ => new Item('\n', table.Doc.Items[at - 1].F, new TableCell(row))).ToList();
			row.CellList.AddRange(cells.Select(i => (TableCell)i.Obj));
			table.Doc.Splice(at, 0, cells);
			return row;
		}
		public IEnumerator<TableRow> GetEnumerator() => Live.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class TableCollection : IEnumerable<Table>
	{
		readonly SubDocument doc;
		internal TableCollection(SubDocument doc) => this.doc = doc;
		public int Count => Enumerable.Count(this);
		public Table Create(DocumentPosition position, int rowCount, int columnCount, AutoFitBehaviorType autoFit = AutoFitBehaviorType.AutoFitToContents)
		{
			int p = Math.Min(doc.Clamp(position.Pos), doc.Items.Count - 1);
			if (p > 0 && !doc.Items[p - 1].IsMark)
			{
				doc.InsertText(p, "\n", false);
				p++;
			}
			var table = new Table(doc);
			var items = new List<Item>();
			for (int r = 0; r < rowCount; r++)
			{
				var row = new TableRow(table);
				table.RowList.Add(row);
				for (int c = 0; c < columnCount; c++)
				{
					row.CellList.Add(new TableCell(row));
					items.Add(new Item('\n', doc.FormatAt(p), row.CellList[^1]));
				}
			}
			doc.Splice(p, 0, items);
			return table;
		}
		public IEnumerator<Table> GetEnumerator() => doc.Items.Select(i => (i.Obj as TableCell)?.Row.Table).Where(t => t != null).Distinct().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class DocumentElementBase
	{
		internal DocumentElementBase(DocumentRange range, string text)
		{
			Range = range;
			Text = text;
		}
		public DocumentRange Range { get; }
		public string Text { get; }
	}

	// Walks the body run by run: text of one format, or a single tab, break, image or paragraph mark.
	public class DocumentIterator
	{
		readonly Document doc;
		int next;
		/// <summary>
		/// The visibleTextOnly argument is ignored, unlike DevExpress, which skips hidden text when
		/// it is true. The items here carry no hidden formatting, so every item is walked.
		/// </summary>
		public DocumentIterator(Document document, bool visibleTextOnly) => doc = document;
		public DocumentElementBase Current { get; private set; }
		public virtual bool MoveNext()
		{
			if (next >= doc.Items.Count) return false;
			int s = next;
			static bool Plain(Item i) => i.C is not ('\n' or '\t' or '\v' or '\uFFFC');
			next++;
			if (Plain(doc.Items[s]))
				while (next < doc.Items.Count && Plain(doc.Items[next]) && doc.Items[next].F == doc.Items[s].F) next++;
			var range = doc.CreateRange(s, next - s);
			Current = new DocumentElementBase(range, string.Concat(doc.Items.Skip(s).Take(next - s).Select(i => i.C)));
			return true;
		}
	}
}

namespace DevExpress.Office.NumberConverters
{
	public enum NumberingFormat { Decimal, LowerRoman, UpperRoman, LowerLetter, UpperLetter }
}

namespace DevExpress.Office.History
{
	using DevExpress.XtraRichEdit.API.Native;

	// One edit of the body: the items removed at Start and the count put in their place.
	internal sealed record UndoOp(int Start, List<Item> Removed, int Inserted, bool Format);
}

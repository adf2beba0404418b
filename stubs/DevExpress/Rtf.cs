// Stands in for DevExpress's RTF import and export: writes a range as RTF (clipboard, GetRtfText and the
// editor's view) and reads RTF text, formatting, paragraphs, tabs and breaks back into items.
using System.Text;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit
{
	internal static class Rtf
	{
		static Rtf() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		internal static void Init() { }

		// view: images become a box, zoom scales sizes, marks shows paragraph marks, fore colours the text.
		internal static string Write(SubDocument d, int s, int e, bool view = false, bool marks = false, float zoom = 1, Color? fore = null)
		{
			var doc = d.Owner;
			e = Math.Min(e, d.Items.Count - 1);
			var fonts = d.Items.Skip(s).Take(Math.Max(0, e - s)).Select(i => i.F.Font ?? doc.DefaultFont).Append(doc.DefaultFont).Distinct().ToList();
			var sb = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl");
			for (int k = 0; k < fonts.Count; k++) sb.Append(@"{\f").Append(k).Append(' ').Append(fonts[k]).Append(";}");
			sb.Append('}');
			if (fore is Color c) sb.Append($@"{{\colortbl;\red{c.R}\green{c.G}\blue{c.B};}}");
			CharFormat cur = null;
			int indent = 0;
			for (int i = s; i < e; i++)
			{
				var it = d.Items[i];
				if ((i == s || d.Items[i - 1].IsMark) && d.Items[d.NextMark(i)].Indent is int ind && ind != indent)
					sb.Append(@"\pard\li").Append(indent = ind).Append(' ');
				if (it.F != cur)
				{
					cur = it.F;
					sb.Append(@"\plain\f").Append(fonts.IndexOf(cur.Font ?? doc.DefaultFont)).Append(@"\fs").Append((int)Math.Round((cur.Size > 0 ? cur.Size : doc.DefaultSize) * 2 * zoom));
					if (cur.Bold) sb.Append(@"\b");
					if (cur.Italic) sb.Append(@"\i");
					if (cur.Underline) sb.Append(@"\ul");
					if (fore != null) sb.Append(@"\cf1");
					sb.Append(' ');
				}
				switch (it.C)
				{
					// A table cell is written as a tab, and a row's last cell as a paragraph end,
					// so the RTF holds no table; DevExpress exports real table rows and cells.
					case '\n' when it.Obj is TableCell cell: sb.Append(cell.Row.CellList[^1] == cell ? "\\par\r\n" : @"\tab "); break;
					case '\n': sb.Append(view && marks ? @"\u182?\par" : @"\par").Append("\r\n"); break;
					case '\t': sb.Append(@"\tab "); break;
					case '\v': sb.Append(@"\line "); break;
					case '\uFFFC' when view: sb.Append(@"\u9633?"); break;
					case '\uFFFC' when it.Obj is InlineImage img:
						sb.Append($@"{{\pict\pngblip\picw{img.Width}\pich{img.Height}\picwgoal{img.Width * 15}\pichgoal{img.Height * 15} ").Append(Convert.ToHexString(img.Png)).Append('}');
						break;
					case '\\' or '{' or '}': sb.Append('\\').Append(it.C); break;
					case > (char)127: sb.Append(@"\u").Append((short)it.C).Append('?'); break;
					default: sb.Append(it.C); break;
				}
			}
			return sb.Append('}').ToString();
		}

		record struct State(bool Bold, bool Italic, bool Underline, int Font, int Size, bool Skip, bool FontTable, int Uc);

		/// <summary>
		/// Reading drops each of these groups with all it holds, so pictures, colours, headers,
		/// footers, lists and footnotes of pasted RTF are lost in this stub, while DevExpress's
		/// importer keeps them.
		/// </summary>
		static readonly HashSet<string> Skipped = new() { "colortbl", "stylesheet", "info", "pict", "header", "footer", "headerl", "headerr", "headerf", "footerl", "footerr", "footerf", "listtable", "listoverridetable", "rsidtbl", "generator", "xmlnstbl", "themedata", "colorschememapping", "latentstyles", "datastore", "fldinst", "object", "nonshppict", "footnote", "annotation", "atnid", "atnauthor", "pntext", "pn", "mmathPr", "revtbl" };

		internal static List<Item> Read(string rtf)
		{
			Init();
			var items = new List<Item>();
			var fonts = new Dictionary<int, string>();
			var stack = new Stack<State>();
			var st = new State(false, false, false, 0, 0, false, false, 1);
			var name = new StringBuilder();
			int defaultFont = 0, skipChars = 0;
			void Add(char ch)
			{
				if (st.Skip || st.FontTable) return;
				if (skipChars > 0) { skipChars--; return; }
				items.Add(new Item(ch, new CharFormat(st.Bold, st.Italic, st.Underline, fonts.GetValueOrDefault(st.Font), st.Size / 2f)));
			}
			for (int i = 0; i < rtf.Length;)
			{
				char c = rtf[i++];
				if (c == '{') { stack.Push(st); continue; }
				if (c == '}') { if (stack.Count > 0) st = stack.Pop(); continue; }
				if (c is '\r' or '\n') continue;
				if (c != '\\')
				{
					if (st.FontTable && !st.Skip)
					{
						if (c == ';') { fonts[st.Font] = name.ToString().Trim(); name.Clear(); }
						else name.Append(c);
					}
					else Add(c);
					continue;
				}
				if (i >= rtf.Length) break;
				char n = rtf[i];
				if (!char.IsAsciiLetter(n))
				{
					i++;
					switch (n)
					{
						case '\'' when i + 2 <= rtf.Length: Add(Encoding.GetEncoding(1252).GetString(new[] { Convert.ToByte(rtf.Substring(i, 2), 16) })[0]); i += 2; break;
						case '~': Add('\u00A0'); break;
						case '_': Add('\u2011'); break;
						case '*': st.Skip = true; break;
						case '\r' or '\n': Add('\n'); break;
						case '\\' or '{' or '}': Add(n); break;
					}
					continue;
				}
				int ws = i;
				while (i < rtf.Length && char.IsAsciiLetter(rtf[i])) i++;
				string word = rtf[ws..i];
				int ps = i;
				if (i < rtf.Length && (rtf[i] == '-' || char.IsAsciiDigit(rtf[i]))) for (i++; i < rtf.Length && char.IsAsciiDigit(rtf[i]); i++) { }
				int? param = i > ps ? int.Parse(rtf[ps..i]) : null;
				if (i < rtf.Length && rtf[i] == ' ') i++;
				if (Skipped.Contains(word)) { st.Skip = true; continue; }
				// Only character formatting is read: paragraph keywords such as \li are ignored,
				// so indents that Write emits do not come back, unlike with DevExpress's importer.
				switch (word)
				{
					case "fonttbl": st.FontTable = true; break;
					case "deff": defaultFont = param ?? 0; st.Font = defaultFont; break;
					case "b": st.Bold = param != 0; break;
					case "i": st.Italic = param != 0; break;
					case "ul": st.Underline = param != 0; break;
					case "ulnone": st.Underline = false; break;
					case "plain": st = st with { Bold = false, Italic = false, Underline = false, Font = defaultFont, Size = 0 }; break;
					case "f": st.Font = param ?? 0; break;
					case "fs": st.Size = param ?? 0; break;
					case "par" or "sect" or "row": Add('\n'); break;
					case "line": Add('\v'); break;
					case "tab" or "cell": Add('\t'); break;
					case "uc": st.Uc = param ?? 1; break;
					case "u": Add((char)(param < 0 ? param + 65536 : param ?? '?')); skipChars = st.Uc; break;
					case "emdash": Add('\u2014'); break;
					case "endash": Add('\u2013'); break;
					case "bullet": Add('\u2022'); break;
					case "lquote": Add('\u2018'); break;
					case "rquote": Add('\u2019'); break;
					case "ldblquote": Add('\u201C'); break;
					case "rdblquote": Add('\u201D'); break;
				}
			}
			return items;
		}
	}
}

// Stands in for DevExpress's DOCX import and export, handing on to the served DocumentFormat.OpenXml:
// text and character formatting, paragraphs and their indent, sections (margins, start type, page
// numbering, primary, first and even headers and footers), tables, inline images, comments and the
// odd/even pages setting.
using System.Globalization;
using DevExpress.Office.NumberConverters;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Model;
using A = DocumentFormat.OpenXml.Drawing;
using OX = DocumentFormat.OpenXml;
using Pkg = DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace DevExpress.XtraRichEdit
{
	/// <summary>
	/// Much of DOCX is dropped both ways, unlike DevExpress's import and export: styles, numbering,
	/// paragraph alignment and spacing, and first-line indent are neither written nor read.
	/// Hyperlink targets and field codes are also lost, though the visible text of links and fields
	/// is kept.
	/// </summary>
	internal static class Docx
	{
		static readonly (HeaderFooterType Type, W.HeaderFooterValues Val)[] Kinds =
			{ (HeaderFooterType.Primary, W.HeaderFooterValues.Default), (HeaderFooterType.First, W.HeaderFooterValues.First), (HeaderFooterType.Even, W.HeaderFooterValues.Even) };

		internal static byte[] Save(Document d)
		{
			using var ms = new MemoryStream();
			using (var pkg = Pkg.WordprocessingDocument.Create(ms, OX.WordprocessingDocumentType.Document))
			{
				var main = pkg.AddMainDocumentPart();
				main.AddNewPart<Pkg.StyleDefinitionsPart>().Styles = new W.Styles(new W.DocDefaults(new W.RunPropertiesDefault(
					new W.RunPropertiesBaseStyle(Fonts(d.DefaultFont), new W.FontSize { Val = Half(d.DefaultSize) }))));
				if (d.DifferentOddAndEvenPages) main.AddNewPart<Pkg.DocumentSettingsPart>().Settings = new W.Settings(new W.EvenAndOddHeaders());
				var comments = d.CommentList.Select((c, k) => (c, k)).ToList();
				var body = new W.Body();
				Write(d, main, body, main, comments);
				main.Document = new W.Document(body);
				if (comments.Count > 0)
				{
					var part = main.AddNewPart<Pkg.WordprocessingCommentsPart>();
					part.Comments = new W.Comments();
					foreach (var (c, k) in comments)
					{
						var wc = new W.Comment { Id = k.ToString(), Author = c.Author ?? "", Initials = "", Date = c.Date };
						Write(c.Body, part, wc, main, null);
						part.Comments.AppendChild(wc);
					}
				}
			}
			return ms.ToArray();
		}

		static void Write(SubDocument sd, Pkg.OpenXmlPart part, OX.OpenXmlElement container, Pkg.MainDocumentPart main, List<(Comment, int)> comments)
		{
			W.Table table = null;
			W.TableRow row = null;
			Table curTable = null;
			TableRow curRow = null;
			for (int i = 0, start = 0; i < sd.Items.Count; i++)
			{
				var it = sd.Items[i];
				if (!it.IsMark) continue;
				var p = Paragraph(sd, start, i, part, comments);
				if (it.Indent != 0) p.PrependChild(new W.ParagraphProperties(new W.Indentation { Left = it.Indent.ToString() }));
				start = i + 1;
				if (it.Obj is TableCell cell)
				{
					if (cell.Row.Table != curTable)
					{
						curTable = cell.Row.Table;
						curRow = null;
						table = container.AppendChild(new W.Table(new W.TableProperties(new W.TableWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" }, Borders(curTable.Style)),
							new W.TableGrid(cell.Row.CellList.Select(_ => new W.GridColumn()))));
					}
					if (cell.Row != curRow) row = table.AppendChild(new W.TableRow());
					curRow = cell.Row;
					row.AppendChild(new W.TableCell(p));
					continue;
				}
				curTable = null;
				container.AppendChild(p);
				if (it.Obj is Section sec)
				{
					if (i == sd.Items.Count - 1) container.AppendChild(SectPr(sec, main));
					else (p.ParagraphProperties ?? p.PrependChild(new W.ParagraphProperties())).AppendChild(SectPr(sec, main));
				}
			}
		}

		static W.Paragraph Paragraph(SubDocument sd, int from, int to, Pkg.OpenXmlPart part, List<(Comment C, int K)> comments)
		{
			var p = new W.Paragraph();
			var text = new System.Text.StringBuilder();
			CharFormat fmt = null;
			void Flush()
			{
				if (text.Length > 0) p.AppendChild(new W.Run(RunProps(fmt), new W.Text(text.ToString()) { Space = OX.SpaceProcessingModeValues.Preserve }));
				text.Clear();
			}
			// A comment ending just after a paragraph mark closes in the paragraph it ends.
			void Marks(int i)
			{
				foreach (var (c, k) in comments ?? new())
				{
					int s = c.Range.Start.Pos, e = c.Range.End.Pos;
					if (s == i) { Flush(); p.AppendChild(new W.CommentRangeStart { Id = k.ToString() }); }
					if ((e == i && !(i == from && i > 0 && s < i)) || (i == to && e == to + 1))
					{
						Flush();
						p.AppendChild(new W.CommentRangeEnd { Id = k.ToString() });
						p.AppendChild(new W.Run(new W.CommentReference { Id = k.ToString() }));
					}
				}
			}
			for (int i = from; i < to; i++)
			{
				Marks(i);
				var it = sd.Items[i];
				if (it.F != fmt) Flush();
				fmt = it.F;
				OX.OpenXmlElement special = it.C switch
				{
					'\t' => new W.TabChar(),
					'\v' => new W.Break(),
					'\uFFFC' when it.Obj is InlineImage img => Drawing(img, part),
					_ => null,
				};
				if (special == null) text.Append(it.C);
				else
				{
					Flush();
					p.AppendChild(new W.Run(RunProps(fmt), special));
				}
			}
			Marks(to);
			Flush();
			return p;
		}

		static W.RunProperties RunProps(CharFormat f)
		{
			var rp = new W.RunProperties();
			if (f.Font != null) rp.AppendChild(Fonts(f.Font));
			if (f.Bold) rp.AppendChild(new W.Bold());
			if (f.Italic) rp.AppendChild(new W.Italic());
			if (f.Size > 0) rp.AppendChild(new W.FontSize { Val = Half(f.Size) });
			if (f.Underline) rp.AppendChild(new W.Underline { Val = W.UnderlineValues.Single });
			return rp;
		}

		static W.RunFonts Fonts(string name) => new() { Ascii = name, HighAnsi = name, ComplexScript = name };
		static string Half(float size) => ((int)Math.Round(size * 2)).ToString();

		static W.TableBorders Borders(TableStyle style)
		{
			// Any border line style but Single is written as no border, and inside borders are
			// always single; DevExpress writes each border's own style and width.
			W.BorderValues V(TableBorder b) => b == null || b.LineStyle == BorderLineStyle.Single ? W.BorderValues.Single : W.BorderValues.None;
			var b = style?.TableBorders;
			return new W.TableBorders(new W.TopBorder { Val = V(b?.Top), Size = 4 }, new W.LeftBorder { Val = V(b?.Left), Size = 4 },
				new W.BottomBorder { Val = V(b?.Bottom), Size = 4 }, new W.RightBorder { Val = V(b?.Right), Size = 4 },
				new W.InsideHorizontalBorder { Val = W.BorderValues.Single, Size = 4 }, new W.InsideVerticalBorder { Val = W.BorderValues.Single, Size = 4 });
		}

		static int pictures;
		static W.Drawing Drawing(InlineImage img, Pkg.OpenXmlPart part)
		{
			var ip = part.AddNewPart<Pkg.ImagePart>("image/png", "img" + Guid.NewGuid().ToString("N"));
			using (var data = new MemoryStream(img.Png)) ip.FeedData(data);
			long cx = img.Width * 9525L, cy = img.Height * 9525L;
			int id = Interlocked.Increment(ref pictures);
			return new W.Drawing($@"<w:drawing xmlns:w=""http://schemas.openxmlformats.org/wordprocessingml/2006/main""><wp:inline xmlns:wp=""http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing""><wp:extent cx=""{cx}"" cy=""{cy}""/><wp:docPr id=""{id}"" name=""Picture {id}""/><a:graphic xmlns:a=""http://schemas.openxmlformats.org/drawingml/2006/main""><a:graphicData uri=""http://schemas.openxmlformats.org/drawingml/2006/picture""><pic:pic xmlns:pic=""http://schemas.openxmlformats.org/drawingml/2006/picture""><pic:nvPicPr><pic:cNvPr id=""{id}"" name=""image{id}.png""/><pic:cNvPicPr/></pic:nvPicPr><pic:blipFill><a:blip r:embed=""{part.GetIdOfPart(ip)}"" xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships""/><a:stretch><a:fillRect/></a:stretch></pic:blipFill><pic:spPr><a:xfrm><a:off x=""0"" y=""0""/><a:ext cx=""{cx}"" cy=""{cy}""/></a:xfrm><a:prstGeom prst=""rect""><a:avLst/></a:prstGeom></pic:spPr></pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing>");
		}

		// The page-number formats in the order of NumberingFormat.
		static readonly W.NumberFormatValues[] PageNumberFormats = { W.NumberFormatValues.Decimal, W.NumberFormatValues.LowerRoman, W.NumberFormatValues.UpperRoman, W.NumberFormatValues.LowerLetter, W.NumberFormatValues.UpperLetter };

		static W.SectionProperties SectPr(Section sec, Pkg.MainDocumentPart main)
		{
			var sp = new W.SectionProperties();
			foreach (var (type, val) in Kinds)
				if (sec.Headers.TryGetValue(type, out var h))
				{
					var hp = main.AddNewPart<Pkg.HeaderPart>();
					hp.Header = new W.Header();
					Write(h, hp, hp.Header, main, null);
					sp.AppendChild(new W.HeaderReference { Type = val, Id = main.GetIdOfPart(hp) });
				}
			foreach (var (type, val) in Kinds)
				if (sec.Footers.TryGetValue(type, out var f))
				{
					var fp = main.AddNewPart<Pkg.FooterPart>();
					fp.Footer = new W.Footer();
					Write(f, fp, fp.Footer, main, null);
					sp.AppendChild(new W.FooterReference { Type = val, Id = main.GetIdOfPart(fp) });
				}
			if (sec.StartType == SectionStartType.Continuous) sp.AppendChild(new W.SectionType { Val = W.SectionMarkValues.Continuous });
			var m = sec.Margins;
			// Every section is written as a Letter page with 720-twip header and footer distances;
			// DevExpress writes each section's own page size and header and footer offsets.
			sp.AppendChild(new W.PageSize { Width = 12240, Height = 15840 });
			sp.AppendChild(new W.PageMargin { Top = m.Top, Right = (uint)m.Right, Bottom = m.Bottom, Left = (uint)m.Left, Header = 720, Footer = 720, Gutter = 0 });
			var pn = sec.PageNumbering;
			if (pn.NumberingFormat != NumberingFormat.Decimal || !pn.ContinueNumbering)
				sp.AppendChild(new W.PageNumberType { Format = PageNumberFormats[(int)pn.NumberingFormat], Start = pn.ContinueNumbering ? null : pn.FirstPageNumber });
			if (sec.Headers.ContainsKey(HeaderFooterType.First) || sec.Footers.ContainsKey(HeaderFooterType.First)) sp.AppendChild(new W.TitlePage());
			return sp;
		}

		internal static void Load(Document d, byte[] bytes)
		{
			using var pkg = Pkg.WordprocessingDocument.Open(new MemoryStream(bytes), false);
			var main = pkg.MainDocumentPart;
			var defaults = main.StyleDefinitionsPart?.Styles?.DocDefaults?.RunPropertiesDefault?.RunPropertiesBaseStyle;
			if (defaults?.RunFonts?.Ascii?.Value is string font) d.DefaultFont = font;
			if (float.TryParse(defaults?.FontSize?.Val?.Value, CultureInfo.InvariantCulture, out var half)) d.DefaultSize = half / 2;
			d.DifferentOddAndEvenPages = main.DocumentSettingsPart?.Settings?.GetFirstChild<W.EvenAndOddHeaders>() != null;
			var marks = new Dictionary<string, int[]>();
			var body = main.Document.Body;
			var items = Read(body, main, d, d, marks);
			if (items.Count == 0 || !items[^1].IsMark || items[^1].Obj != null) items.Add(new Item('\n', CharFormat.Default));
			items[^1] = items[^1] with { Obj = ReadSection(body.GetFirstChild<W.SectionProperties>(), d, main) };
			d.Items = items;
			foreach (var wc in main.WordprocessingCommentsPart?.Comments?.Elements<W.Comment>() ?? Enumerable.Empty<W.Comment>())
			{
				if (!marks.TryGetValue(wc.Id, out var at)) continue;
				var c = d.Comments.Create(d.CreateRange(at[0], Math.Max(at[0], at[1]) - at[0]), wc.Author?.Value);
				if (wc.Date?.Value is DateTime date) c.Date = date;
				ReadInto(c.Body, wc, main.WordprocessingCommentsPart, d);
			}
		}

		static void ReadInto(SubDocument sub, OX.OpenXmlElement container, Pkg.OpenXmlPart part, Document d)
		{
			var items = Read(container, part, sub, d, null);
			if (items.Count == 0 || !items[^1].IsMark || items[^1].Obj != null) items.Add(new Item('\n', CharFormat.Default));
			sub.Items = items;
		}

		static List<Item> Read(OX.OpenXmlElement container, Pkg.OpenXmlPart part, SubDocument target, Document d, Dictionary<string, int[]> marks)
		{
			var items = new List<Item>();
			foreach (var el in container.ChildElements)
			{
				if (el is W.Paragraph p)
				{
					ReadRuns(p, part, items, marks);
					var sp = target == d ? p.ParagraphProperties?.SectionProperties : null;
					int.TryParse(p.ParagraphProperties?.Indentation?.Left?.Value, out int indent);
					items.Add(new Item('\n', CharFormat.Default, sp != null ? ReadSection(sp, d, (Pkg.MainDocumentPart)part) : null, indent));
				}
				else if (el is W.Table t)
				{
					var table = new Table(target);
					foreach (var tr in t.Elements<W.TableRow>())
					{
						var row = new TableRow(table);
						table.RowList.Add(row);
						foreach (var tc in tr.Elements<W.TableCell>())
						{
							bool first = true;
							// Descendants also walks into a table nested in the cell, flattening
							// its paragraphs into this one cell; DevExpress keeps nested tables.
							foreach (var cp in tc.Descendants<W.Paragraph>())
							{
								// Further paragraphs of a cell become line breaks, so the cell
								// saves back as one paragraph; DevExpress keeps each paragraph of
								// a cell.
								if (!first) items.Add(new Item('\v', CharFormat.Default));
								first = false;
								ReadRuns(cp, part, items, marks);
							}
							row.CellList.Add(new TableCell(row));
							items.Add(new Item('\n', CharFormat.Default, row.CellList[^1]));
						}
					}
				}
				else if (el is W.SdtBlock sdt && sdt.SdtContentBlock != null) items.AddRange(Read(sdt.SdtContentBlock, part, target, d, marks));
			}
			return items;
		}

		static void ReadRuns(W.Paragraph p, Pkg.OpenXmlPart part, List<Item> items, Dictionary<string, int[]> marks)
		{
			foreach (var el in p.Descendants())
			{
				switch (el)
				{
					case W.Text t:
						var f = Format(t);
						foreach (char c in t.Text) items.Add(new Item(c, f));
						break;
					case W.TabChar: items.Add(new Item('\t', Format(el))); break;
					case W.Break or W.CarriageReturn: items.Add(new Item('\v', Format(el))); break;
					case W.NoBreakHyphen: items.Add(new Item('\u2011', Format(el))); break;
					case W.Drawing dr when ReadImage(dr, part) is InlineImage img: items.Add(new Item('\uFFFC', Format(el), img)); break;
					case W.CommentRangeStart s when marks != null: marks[s.Id] = new[] { items.Count, items.Count }; break;
					case W.CommentRangeEnd e when marks != null && marks.TryGetValue(e.Id, out var at): at[1] = items.Count; break;
					case W.CommentReference r when marks != null && !marks.ContainsKey(r.Id): marks[r.Id] = new[] { items.Count, items.Count }; break;
				}
			}
		}

		static CharFormat Format(OX.OpenXmlElement el)
		{
			// Only formatting set directly on the run counts: bold, size or font coming from a
			// paragraph or character style is lost, where DevExpress resolves styles on import.
			var rp = el.Ancestors<W.Run>().FirstOrDefault()?.RunProperties;
			if (rp == null) return CharFormat.Default;
			static bool On(W.OnOffType v) => v != null && (v.Val == null || v.Val.Value);
			float.TryParse(rp.FontSize?.Val?.Value, CultureInfo.InvariantCulture, out var half);
			return new CharFormat(On(rp.Bold), On(rp.Italic), rp.Underline?.Val != null && rp.Underline.Val.Value != W.UnderlineValues.None,
				rp.RunFonts?.Ascii?.Value ?? rp.RunFonts?.HighAnsi?.Value, half / 2);
		}

		static InlineImage ReadImage(W.Drawing dr, Pkg.OpenXmlPart part)
		{
			var blip = dr.Descendants<A.Blip>().FirstOrDefault()?.Embed?.Value;
			if (blip == null || part.GetPartById(blip) is not Pkg.ImagePart ip) return null;
			using var s = ip.GetStream();
			var ms = new MemoryStream();
			s.CopyTo(ms);
			try
			{
				using var image = System.Drawing.Image.FromStream(new MemoryStream(ms.ToArray()));
				using var png = new MemoryStream();
				image.Save(png, System.Drawing.Imaging.ImageFormat.Png);
				return new InlineImage(png.ToArray(), image.Width, image.Height);
			}
			catch (Exception)
			{
				return null;
			}
		}

		static Section ReadSection(W.SectionProperties sp, Document d, Pkg.MainDocumentPart main)
		{
			var sec = new Section(d);
			if (sp == null) return sec;
			if (sp.GetFirstChild<W.SectionType>()?.Val?.Value == W.SectionMarkValues.Continuous) sec.StartType = SectionStartType.Continuous;
			if (sp.GetFirstChild<W.PageMargin>() is W.PageMargin m)
				sec.Margins = new PageMargins { Left = (int)(m.Left?.Value ?? 1800), Right = (int)(m.Right?.Value ?? 1800), Top = m.Top?.Value ?? 1440, Bottom = m.Bottom?.Value ?? 1440 };
			if (sp.GetFirstChild<W.PageNumberType>() is W.PageNumberType pn)
			{
				int format = pn.Format == null ? 0 : Array.IndexOf(PageNumberFormats, pn.Format.Value);
				// Any format outside these five reads back as Decimal, the first; DevExpress keeps
				// many more page-number formats.
				sec.PageNumbering.NumberingFormat = (NumberingFormat)Math.Max(0, format);
				sec.PageNumbering.ContinueNumbering = pn.Start == null;
				sec.PageNumbering.FirstPageNumber = pn.Start?.Value ?? 1;
			}
			HeaderFooterType Kind(OX.EnumValue<W.HeaderFooterValues> v) => Kinds.FirstOrDefault(k => v != null && k.Val == v.Value).Type;
			foreach (var hr in sp.Elements<W.HeaderReference>())
				if (main.GetPartById(hr.Id) is Pkg.HeaderPart hp)
				{
					var sub = new SubDocument(SubDocumentType.Header, d);
					ReadInto(sub, hp.Header, hp, d);
					sec.Headers[Kind(hr.Type)] = sub;
				}
			foreach (var fr in sp.Elements<W.FooterReference>())
				if (main.GetPartById(fr.Id) is Pkg.FooterPart fp)
				{
					var sub = new SubDocument(SubDocumentType.Footer, d);
					ReadInto(sub, fp.Footer, fp, d);
					sec.Footers[Kind(fr.Type)] = sub;
				}
			return sec;
		}
	}
}

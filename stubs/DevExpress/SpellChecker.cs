// Stands in for DevExpress's spell checker: a plain checker handing on to the served WeCantSpell.Hunspell
// with the dictionaries it is given (the project's en_US, en_CA, es_ANY) and the typist's own words.
// Check(control) is the F7 step: it selects the next misspelled word and offers the suggestions.
using System.Text.RegularExpressions;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using WeCantSpell.Hunspell;

namespace DevExpress.XtraSpellChecker
{
	public class SpellChecker
	{
		static readonly Regex Word = new(@"\p{L}+(?:['\u2019]\p{L}+)*");
		readonly List<WordList> dictionaries = new();
		readonly HashSet<string> custom = new(StringComparer.OrdinalIgnoreCase), ignored = new(StringComparer.OrdinalIgnoreCase);

		// Raised when the typist adds a word from the suggestions menu.
		public event EventHandler<string> WordAdded;

		public void AddDictionary(byte[] dic, byte[] aff) => dictionaries.Add(WordList.CreateFromStreams(new MemoryStream(dic), new MemoryStream(aff)));
		public void AddWord(string word) => custom.Add(word);
		public void ClearCustomWords() => custom.Clear();

		public bool IsMisspelled(string word) => dictionaries.Count > 0 && !custom.Contains(word) && !ignored.Contains(word) && !dictionaries.Any(d => d.Check(word));
		public List<string> GetSuggestions(string word) => dictionaries.SelectMany(d => d.Suggest(word)).Distinct().Take(8).ToList();

		public DocumentRange FindNextError(Document document, int from)
		{
			string text = document.GetText(document.Range);
			for (var m = Word.Match(text, Math.Min(document.ParagraphStart(Math.Min(from, text.Length)), text.Length)); m.Success; m = m.NextMatch())
				if (m.Index + m.Length > from && IsMisspelled(m.Value)) return document.CreateRange(m.Index, m.Length);
			return null;
		}

		// Selects the next misspelled word after the caret (wrapping once) and shows what can be done.
		public bool Check(RichEditControl control)
		{
			var doc = control.Document;
			var error = FindNextError(doc, doc.Selection.End.ToInt()) ?? FindNextError(doc, 0);
			if (error == null)
			{
				MessageBox.Show("The spelling check is complete.");
				return false;
			}
			doc.Selection = error;
			control.ScrollToCaret();
			string word = doc.GetText(error);
			var menu = new ContextMenuStrip();
			foreach (var s in GetSuggestions(word)) menu.Items.Add(s, null, (_, _) => doc.Replace(error, s));
			menu.Items.Add(new ToolStripSeparator());
			menu.Items.Add("Ignore All", null, (_, _) => ignored.Add(word));
			menu.Items.Add("Add to Dictionary", null, (_, _) =>
			{
				AddWord(word);
				WordAdded?.Invoke(this, word);
			});
			control.ShowMenuAtSelection(menu);
			return true;
		}
	}
}

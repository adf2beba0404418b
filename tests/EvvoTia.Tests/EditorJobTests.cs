/*
 * Drives the word editor of a job accepted by the typist with real X input from `xdotool`, then
 * checks the editor and the program's local stores. `EditorOfAcceptedJob` sets the typist At Work
 * and keeps clicking Accept until a job is loaded. It then closes the PDF alert if one appears,
 * swaps the document text for the test's text and gives the window and the editor the focus. The
 * dialogs that the keys open are Blazor forms, reached through `AudioJobTests.ShownPageOf`. Editor
 * state is read only on the session's UI thread. Entries added to the auto-correct and dictionary
 * stores are deleted in the test, and `AudioJobTests.Return` always gives the job back.
 */
using System.Diagnostics;
using DevExpress.XtraRichEdit;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using EvvoTia.Pages;

namespace EvvoTia.Tests
{
	// Issue 7 in the running program: the typist's keys in the word editor of an accepted job. The keys
	// are X key events on the window (xdotool), so they take a keyboard's way through WinForms:
	// MainForm.ProcessCmdKey, then the editor's KeyDown and KeyPress.
	public class EditorJobTests
	{
		// At Work, accepting the offer (unless a job of the typist's loads at once): the job's
		// document, replaced by the given text, is in the editor, which has the focus.
		static async Task<MainFormSession> EditorOfAcceptedJob(string text)
		{
			// Logs in as the typist and opens the main form for the setup that the rest of this
			// helper performs.
			var session = new MainFormSession("typist@evvotia.test", "Typist#1");
			using var status = await session.PageOf<Status>();
			await status.Click("At Work");
			// The loop condition is checked on the UI thread. The Accept click uses `?.`, so a
			// pass with no offer on the page does nothing and the loop waits again.
			for (var deadline = DateTime.UtcNow.AddSeconds(30); !session.Invoke(() => session.Form.DocumentLoaded && session.Form.Job != null); await Task.Delay(200))
			{
				// Fails once 30 seconds pass without a loaded job.
				Assert.True(DateTime.UtcNow < deadline, "no job was loaded");
				await status.Evaluate("[...document.querySelectorAll('button')].find(b => b.textContent.trim() === 'Accept')?.click()");
			}
			// A job with PDF pages opens an alert box; it is closed here so it does not stay over
			// the window that the keys go to.
			if (session.Form.Job.JobLengthInPages > 0)
			{
				Assert.Equal("Alert: There is a PDF on this job.", await session.CloseMessageBox());
			}
			session.Invoke(() =>
			{
				var document = session.NotificationService.WordRichEditControl.Document;
				// Replaces the whole document with the test's text and puts the caret at its
				// start, so positions in each test count from zero.
				document.Replace(document.Range, text);
				document.CaretPosition = document.CreatePosition(0);
			});
			// `--sync` waits until X reports the window focused; only then is the editor given
			// focus inside WinForms, so the keys reach it.
			XdoTool($"windowfocus --sync {session.Invoke(() => session.Form.Handle)}");
			session.Invoke(() => session.NotificationService.WordRichEditControl.Focus());
			return session;
		}

		/// <summary>
		/// Runs `xdotool` and fails the test with its error output when the exit code is not zero.
		/// </summary>
		static void XdoTool(string arguments)
		{
			using var process = Process.Start(new ProcessStartInfo("xdotool", arguments) { RedirectStandardError = true });
			// Standard error is read to its end before `WaitForExit`, so a full pipe cannot block
			// the child process while the test waits on it.
			var error = process.StandardError.ReadToEnd();
			process.WaitForExit();
			Assert.True(process.ExitCode == 0, error);
		}

		/// <summary>
		/// The editor that `MainForm` publishes through the notification service.
		/// </summary>
		static RichEditControl Editor(MainFormSession session) => session.NotificationService.WordRichEditControl;

		// Read on the session's thread (inside Invoke or WaitUntil).
		static string Text(MainFormSession session) => Editor(session).Document.GetText(Editor(session).Document.Range);

		/// <summary>
		/// Like `Text`, this has to be called on the session's thread.
		/// </summary>
		static string Selected(MainFormSession session) => Editor(session).Document.GetText(Editor(session).Document.Selection);

		/// <summary>
		/// A zero length places the caret at `start` with nothing selected.
		/// </summary>
		static void Select(MainFormSession session, int start, int length) =>
			session.Invoke(() => Editor(session).Document.Selection = Editor(session).Document.CreateRange(start, length));

		[Fact]
		public async Task An_auto_correct_entry_added_in_its_window_replaces_its_word_as_the_typist_ends_it()
		{
			var session = await EditorOfAcceptedJob("Start ");
			try
			{
				// Offset 6 is just after "Start ", where the typed word goes.
				Select(session, 6, 0);
				// Alt+F then T opens the auto-correct window through the menu keys.
				XdoTool("key alt+f t");
				var form = await session.OpenForm<AutoCorrectForm>();
				using (var page = await AudioJobTests.ShownPageOf(session, session.Invoke(() => form.Controls.OfType<BlazorWebView>().Single())))
				{
					await page.Evaluate("""
						(() => { const [replace, by] = document.querySelectorAll('input[type=text]'); replace.value = 'evq'; replace.dispatchEvent(new Event('input', { bubbles: true }));
						by.value = 'EvvoTia quality'; by.dispatchEvent(new Event('change', { bubbles: true })); })()
						""");
					// The entry is added only once the script's input and change events have been
					// handled.
					await page.Click("Add");
					Assert.True(await page.WaitFor("[...document.querySelectorAll('td')].some(d => d.textContent.trim() === 'EvvoTia quality')"));
					// A text export whose last name has no value line: the entries before it are imported.
					await page.Evaluate("""
						(() => { const files = new DataTransfer(); files.items.add(new File(['Name\r\nValue\r\nRTF\r\nqzb\r\nquiz bowl\r\nFalse\r\nqzc'], 'AutoCorrect.txt'));
						const input = document.querySelector('input[type=file]'); input.files = files.files; input.dispatchEvent(new Event('change', { bubbles: true })); })()
						""");
					// The import reports success even though the last name has no value line.
					Assert.Contains("Import successful!", await session.CloseMessageBox());
					await page.Click("Close");
				}
				Assert.True(await session.WaitUntil(() => form.IsDisposed));
				// Removes the imported entry so it does not stay in the local store.
				session.Form.AutoCorrectRepository.Delete(session.Form.AutoCorrectRepository.GetAll().Single(a => a.What == "qzb" && a.With == "quiz bowl").Id);
				// Looked up after the form closes, so the entry added through the page is in the
				// repository.
				var entry = session.Form.AutoCorrectRepository.GetAll().Single(a => a.What == "evq");
				// The auto-correct window took the focus, so the window and the editor are focused
				// again before typing.
				XdoTool($"windowfocus --sync {session.Invoke(() => session.Form.Handle)}");
				session.Invoke(() => Editor(session).Focus());
				Select(session, 6, 0);

				// The space that follows "evq" ends the word, and the entry replaces it with
				// "EvvoTia quality".
				XdoTool("type --delay 20 \"evq work\"");
				Assert.True(await session.WaitUntil(() => Text(session) == "Start EvvoTia quality work"), session.Invoke(() => Text(session)));
				session.Form.AutoCorrectRepository.Delete(entry.Id);
			}
			finally
			{
				await AudioJobTests.Return(session);
			}
		}

		[Fact]
		public async Task Page_Number_Format_OK_sets_the_numbering_of_the_section_in_the_saved_docx()
		{
			var session = await EditorOfAcceptedJob("Numbered pages");
			try
			{
				// The options page is disposed once the button is clicked; the format form opens
				// as its own window.
				using (var options = await session.PageOf<WordOptions>())
				{
					await options.Click("Page Number Format");
				}
				var form = await session.OpenForm<PageNumberFormatForm>();
				using (var page = await AudioJobTests.ShownPageOf(session, session.Invoke(() => form.Controls.OfType<BlazorWebView>().Single())))
				{
					await page.Set("select", "LowerRoman");
					// Ticking the box enables the start number; the test waits for that before
					// setting 5.
					await page.Evaluate("document.querySelector('input[type=checkbox]').click()");
					Assert.True(await page.WaitFor("!document.querySelector('input[type=number]').disabled"));
					await page.Set("input[type=number]", "5");
					await page.Click("OK");
				}
				Assert.True(await session.WaitUntil(() => form.IsDisposed));
				// Saved as OpenXml bytes on the UI thread; `word/document.xml` inside the zip
				// holds the section's page numbering.
				var docx = session.Invoke(() => Editor(session).SaveDocument(DocumentFormat.OpenXml));
				using var document = new StreamReader(new System.IO.Compression.ZipArchive(new MemoryStream(docx)).GetEntry("word/document.xml").Open());
				// The pattern allows an optional space before `/>`.
				Assert.Matches("<w:pgNumType w:fmt=\"lowerRoman\" w:start=\"5\" ?/>", await document.ReadToEndAsync());
			}
			finally
			{
				await AudioJobTests.Return(session);
			}
		}

		[Fact]
		public async Task F7_passes_over_a_custom_dictionary_word_and_selects_the_misspelling()
		{
			var session = await EditorOfAcceptedJob("Quorvexic wrnog");
			try
			{
				XdoTool("key F7");
				// Without the custom word, the check stops first on "Quorvexic"; Escape closes the
				// check.
				Assert.True(await session.WaitUntil(() => Selected(session) == "Quorvexic"), session.Invoke(() => Selected(session)));
				XdoTool("key Escape");

				using (var settings = await session.PageOf<Settings>())
				{
					// The word is added through the dictionary modal on the Settings page, and the
					// table row confirms it.
					await settings.Set("#dictionaryModal input[type=text]", "Quorvexic");
					await settings.Click("Add Word");
					Assert.True(await settings.WaitFor("[...document.querySelectorAll('#dictionaryModal td')].some(d => d.textContent.trim() === 'Quorvexic')"));
				}
				var word = session.Form.CustomDictionaryRepository.GetByWord("Quorvexic");
				// The caret goes back to the start, so the second check runs over both words
				// again.
				Select(session, 0, 0);
				XdoTool("key F7");
				// The added word is now passed over, and the check stops on "wrnog".
				Assert.True(await session.WaitUntil(() => Selected(session) == "wrnog"), session.Invoke(() => Selected(session)));
				XdoTool("key Escape");
				session.Form.CustomDictionaryRepository.Delete(word.Id);
			}
			finally
			{
				await AudioJobTests.Return(session);
			}
		}

		[Fact]
		public async Task Find_selects_whole_words_and_regex_matches_and_Replace_All_reports_its_count()
		{
			var session = await EditorOfAcceptedJob("cat concat cat catalog cat.");
			try
			{
				XdoTool("key ctrl+f");
				var form = await session.OpenForm<FindAndReplaceForm>();
				using var page = await AudioJobTests.ShownPageOf(session, session.Invoke(() => form.Controls.OfType<BlazorWebView>().Single()));
				// Ticking or unticking a labelled checkbox toggles that option, so each call flips
				// the option's current state.
				async Task Check(string option) =>
					await page.Evaluate($"[...document.querySelectorAll('label')].find(l => l.textContent.trim() === '{option}').querySelector('input').click()");
				async Task FindNext(int start, int length)
				{
					await page.Click("Find Next");
					// Waits until the selection starts at `start` with `length` characters; a
					// failure shows the selected text.
					Assert.True(await session.WaitUntil(() => Editor(session).Document.Selection is var s && s.Start.ToInt() == start && s.Length == length),
						$"selected '{session.Invoke(() => Selected(session))}'");
				}

				await page.Set("input[type=text]", "cat");
				await Check("Find whole words only");
				// In "cat concat cat catalog cat.", whole words skip the "cat" inside "concat"
				// (4–9), so the second match starts at 11.
				await FindNext(0, 3);
				await FindNext(11, 3);

				// Whole words off, regex on: searching on from the match at 11, `cat\w+` next
				// matches "catalog", at 15 with 7 characters.
				await Check("Find whole words only");
				await Check("Regular expression");
				await page.Set("input[type=text]", @"cat\w+");
				await FindNext(15, 7);

				await Check("Regular expression");
				await Check("Find whole words only");
				await Check("Show Replace Options");
				await page.Set("input[type=text]", "cat");
				// The replace text box appears as a second text input only after Show Replace
				// Options is ticked.
				Assert.True(await page.WaitFor("document.querySelectorAll('input[type=text]').length === 2"));
				async Task ReplaceWith(string text) => await page.Evaluate($$"""
					(() => { const e = document.querySelectorAll('input[type=text]')[1]; e.value = '{{text}}'; e.dispatchEvent(new Event('input', { bubbles: true })); })()
					""");
				// The page takes the next click once the message box has gone.
				async Task Reported(string message)
				{
					Assert.Equal(message, await session.CloseMessageBox());
					// Waits until the box is gone, since the page takes its next click only then.
					Assert.True(await session.NoMessageBoxOpen());
				}
				async Task ReplaceAll(string find, int count, string text)
				{
					await page.Set("input[type=text]", find);
					await page.Click("Replace All");
					await Reported($": Replace all is complete. {count} items were replaced.");
					Assert.Equal(text, session.Invoke(() => Text(session)));
				}
				await ReplaceWith("dog");
				// With whole words on, only the three separate "cat" words (0, 11, 23) are
				// replaced; "concat" and "catalog" stay.
				await ReplaceAll("cat", 3, "dog concat dog catalog dog.");

				// Searching backward, Replace All still goes through the whole document.
				await page.Set("select", "Backward");
				await ReplaceWith("cat");
				await ReplaceAll("dog", 3, "cat concat cat catalog cat.");
				await page.Set("select", "Forward");

				// Replace after Find Next replaces that match, then goes on to the next one.
				Select(session, 0, 0);
				await ReplaceWith("dog");
				await page.Set("input[type=text]", "cat");
				await FindNext(0, 3);
				for (var i = 0; i < 3; i++)
				{
					await page.Click("Replace");
					// The pause lets each Replace finish before the next click.
					await Task.Delay(300);
				}
				Assert.Equal("dog concat dog catalog cat.", session.Invoke(() => Text(session)));

				// A space in the find text matches a non-breaking space too, anywhere in the document.
				await Check("Find whole words only");
				session.Invoke(() => Editor(session).Document.Replace(Editor(session).Document.Range, "a\u00A0b then a b"));
				Select(session, 0, 0);
				await ReplaceWith("c");
				await ReplaceAll("a b", 2, "c then c");

				// A pattern that is no regular expression is reported, and the buttons work on.
				await Check("Regular expression");
				await page.Set("input[type=text]", "(");
				await page.Click("Find Next");
				// The same report comes from Find Next and from Replace All.
				await Reported(": The regular expression is not valid.");
				await page.Click("Replace All");
				await Reported(": The regular expression is not valid.");
				await ReplaceWith("d");
				// With regex still on, "c" is a valid pattern and replaces both single "c"s.
				await ReplaceAll("c", 2, "d then d");
			}
			finally
			{
				await AudioJobTests.Return(session);
			}
		}

		[Fact]
		public async Task Ctrl_C_puts_the_word_selected_by_double_click_in_the_clipboard_history()
		{
			var session = await EditorOfAcceptedJob("Copy this phrase please");
			try
			{
				// The typist's double-click on "phrase", in the editor's view.
				var point = session.Invoke(() =>
				{
					// The editor's first child control is its `RichTextBox` view.
					var view = (RichTextBox)Editor(session).Controls[0];
					// Index 12 falls inside "phrase" (characters 10–15); the 2×5-pixel offset
					// moves the point into that glyph.
					return view.PointToScreen(view.GetPositionFromCharIndex(12) + new Size(2, 5));
				});
				// The mouse move waits until it is done, then two button-1 clicks 80 ms apart make
				// a double-click.
				XdoTool($"mousemove --sync {point.X} {point.Y} click --repeat 2 --delay 80 1");
				XdoTool("key ctrl+c");
				// Entries are compared after trimming, so a space selected along with the word
				// still passes; a failure lists the history.
				Assert.True(await session.WaitUntil(() => session.Form.ClipboardHistory.Any(h => h.Trim() == "phrase")),
					session.Invoke(() => string.Join("|", session.Form.ClipboardHistory)));
			}
			finally
			{
				await AudioJobTests.Return(session);
			}
		}
	}
}

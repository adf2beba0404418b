using System.Text.Json;
using DevExpress.XtraRichEdit;
using EvvoTia.Models;
using EvvoTia.Pages;

namespace EvvoTia.Tests
{
	// Jobs 49–52: preferences, send logs, the links of the Settings page, and the chatbot.
	public class SettingsTests
	{
		const string Typist = "typist@evvotia.test", Password = "Typist#1";

		[Fact]
		public async Task Saved_preferences_are_stored_and_applied_to_the_editors_and_the_layout()
		{
			using var session = new MainFormSession(Typist, Password);
			// The preferences are read before any change so the finally block can write them back.
			var before = session.Form.UserMetadataRepository.Get();
			try
			{
				using var settings = await session.PageOf<Settings>();
				await settings.Set("#preferencesModal select", "Black");
				// Set reaches only the first select, so the second and third (zoom and layout) are
				// set by index here. Each gets the change event that @bind reacts to.
				await settings.Evaluate("(() => { const s = document.querySelectorAll('#preferencesModal select'); s[1].value = '1.25'; s[1].dispatchEvent(new Event('change', { bubbles: true })); s[2].value = 'Horizontal'; s[2].dispatchEvent(new Event('change', { bubbles: true })); })()");
				await settings.Evaluate("document.querySelector('#preferencesModal .modal-footer .btn-primary').click()");

				// Saving applies on the UI thread some time after the click, hence the wait.
				// Colours are compared by ARGB because Color equality also compares names.
				Assert.True(await session.WaitUntil(() => session.NotificationService.WordRichEditControl.BackColor.ToArgb() == Color.Black.ToArgb()));
				var saved = session.Form.UserMetadataRepository.Get();
				Assert.Equal(WordDocumentTheme.Black, saved.WordDocumentTheme);
				Assert.Equal(1.25, saved.ZoomFactor);
				Assert.Equal(DocumentsContainerOrientation.Horizontal, saved.DocumentsContainerOrientation);
				Assert.Equal(Orientation.Horizontal, session.Invoke(() => session.Field<SplitContainer>("documentsSplitContainer").Orientation));
				// The view's zoom is a float, so the stored 1.25 is compared as 1.25f.
				Assert.Equal(1.25f, session.Invoke(() => session.NotificationService.WordRichEditControl.ActiveView.ZoomFactor));
			}
			finally
			{
				session.Form.UserMetadataRepository.InsertOrUpdate(before);
			}
		}

		[Fact]
		public async Task An_exported_custom_dictionary_imports_again_with_its_accented_words_unchanged()
		{
			using var session = new MainFormSession(Typist, Password);
			var dictionary = session.Form.CustomDictionaryRepository;
			dictionary.Create(new CustomDictionaryModel { Word = "Müller" });
			try
			{
				using var settings = await session.PageOf<Settings>();
				// The file the browser would download is kept, then chosen for the import.
				await settings.Evaluate("window.SaveAsFile = (name, base64) => { window.exported = base64; }");
				await settings.Click("Export");
				Assert.True(await settings.WaitFor("window.exported !== undefined"));
				// atob yields one character per byte, so mapping each charCode rebuilds the
				// exported bytes unchanged. A DataTransfer supplies the FileList that input.files
				// accepts, and the change event starts the import.
				await settings.Evaluate("""
					(() => { const files = new DataTransfer(); files.items.add(new File([Uint8Array.from(atob(window.exported), c => c.charCodeAt(0))], 'CustomDictionary.txt'));
					const input = document.querySelector('#dictionaryModal input[type=file]'); input.files = files.files; input.dispatchEvent(new Event('change', { bubbles: true })); })()
					""");
				Assert.Contains("Import successful!", await session.CloseMessageBox());
				// Only words starting with M are compared, so other entries do not matter. A
				// single, unchanged Müller shows the accented word survived export and import
				// without a duplicate.
				Assert.Equal(new[] { "Müller" }, dictionary.GetAll().Select(x => x.Word).Where(x => x.StartsWith('M')));
			}
			finally
			{
				// Deletes every M word, including the imported one.
				dictionary.GetAll().Where(x => x.Word.StartsWith('M')).ToList().ForEach(x => dictionary.Delete(x.Id));
			}
		}

		[Fact]
		public async Task Send_logs_mails_the_word_count_of_each_local_document()
		{
			using var session = new MainFormSession(Typist, Password);
			var server = new RichEditDocumentServer();
			server.Document.AppendText("one two three");
			// A three-word document saved as OpenXml bytes is stored as a local document, so Send
			// Logs has one with a known word count.
			var log = new DocumentMetadata { Filename = "SEND-LOGS.docx", DocumentBytes = server.SaveDocument(DocumentFormat.OpenXml), CreatedDate = DateTime.UtcNow, UpdatedDate = DateTime.UtcNow };
			var id = session.Form.DocumentMetadataRepository.Create(log);
			try
			{
				using var settings = await session.PageOf<Settings>();
				await settings.Click("Send Logs");
				Assert.Contains("Logs sent", await session.CloseMessageBox());

				using var http = new HttpClient();
				var mails = JsonDocument.Parse(await http.GetStringAsync(Environment.GetEnvironmentVariable("EVVOTIA_SENDGRID_HOST") + "/v3/mail/send")).RootElement;
				var mail = mails.EnumerateArray().Last();
				Assert.Contains("Typer, Tina (typist@evvotia.test)", mail.GetRawText());
				Assert.Contains("Filename: SEND-LOGS.docx Word count: 3", mail.GetProperty("content")[0].GetProperty("value").GetString());
			}
			finally
			{
				session.Form.DocumentMetadataRepository.Delete(log.Id);
			}
		}

		[Fact]
		public async Task The_dashboard_link_leads_to_the_typist_app_of_the_environment_and_the_shortcuts_are_listed()
		{
			using var session = new MainFormSession(Typist, Password);
			using var settings = await session.PageOf<Settings>();
			var link = await settings.Evaluate("[...document.querySelectorAll('a')].find(a => a.textContent === 'Typist Dashboard').getAttribute('href')");
			Assert.Equal(Environment.GetEnvironmentVariable("EVVOTIA_TYPIST_APP_URL") + "/Home", link);
			Assert.Contains("CTRL+END", await settings.Evaluate("document.querySelector('#shortcutsModal').textContent"));
		}

		[Fact]
		public async Task The_chatbot_answers_a_question_asked_from_the_status_page()
		{
			using var session = new MainFormSession(Typist, Password);
			using var status = await session.PageOf<Status>();
			await status.Click("Ask EvlaLin Chatbot");
			var chatbot = await session.OpenForm<ChatbotForm>();
			// The chatbot's controls are reached through Invoke, on the UI thread that owns them.
			session.Invoke(() =>
			{
				chatbot.Controls.Find("questionTextBox", true).Single().Text = "How do I return a job to the queue?";
				((Button)chatbot.Controls.Find("askButton", true).Single()).PerformClick();
			});
			var answers = session.Invoke(() => chatbot.Controls.Find("answersTextBox", true).Single());
			// On failure, the message shows the answer text as it stands.
			Assert.True(await session.WaitUntil(() => answers.Text.Contains("Chatbot: Press Reject on the job offer")), session.Invoke(() => answers.Text));
			session.Invoke(chatbot.Close);
		}
	}
}

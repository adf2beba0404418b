/*
 * Each test signs in as the admin, assigns itself a job from the Admin page and checks one part of
 * the main form against the job's files on the typist API. The tests read panel state in two ways:
 * the Blazor pages through their CDP pages, and the WinForms controls through `session.Invoke` and
 * `Field`. `AssignedBri2001` must come first in each test. `Return` must come last, in `finally`,
 * so the job goes back to the queue and the local draft written as the window closes is deleted,
 * even when an assertion fails.
 */
using EvvoTia.Pages;

namespace EvvoTia.Tests
{
	// Jobs 10, 11 and 16–21: the admin assigns an active job to himself from the Admin page, and the
	// job's panels (information, side panels, address book, word lists, templates) work on it.
	public class AdminJobTests
	{
		const string Admin = "admin@evvotia.test", Password = "Admin#1";

		/// <summary>
		/// The `job` parameter lets the proofreading test reuse this path with another identifier;
		/// any job whose identifier shows in the Admin table can be picked.
		/// </summary>
		static async Task<MainFormSession> AssignedBri2001(string job = "BRI-2001")
		{
			var session = new MainFormSession(Admin, Password);
			using var admin = await session.PageOf<EvvoTia.Pages.Admin>();
			// The row lookup on the next line is only run once the identifier is on the page,
			// because `find` would give undefined and the script would throw on `querySelector`.
			Assert.True(await admin.WaitFor($"document.body.innerText.includes('{job}')"));
			// Clicks the first button of the first table row whose text contains the identifier.
			await admin.Evaluate($"[...document.querySelectorAll('tr')].find(r => r.textContent.includes('{job}')).querySelector('button').click()");
			// Both conditions are needed: `Job` can be set before the document has finished
			// loading into the editor.
			Assert.True(await session.WaitUntil(() => session.Form.DocumentLoaded && session.Form.Job != null));
			return session;
		}

		// The job goes back to the queue and its local draft (saved as the window closes) is dropped.
		static async Task Return(MainFormSession session)
		{
			// The id is read before the job is returned and the session is disposed; when no job
			// is held, a fixed id is used instead.
			var job = session.Form.Job?.Id ?? 103;
			await session.NotificationService.ApiService.ReturnCurrentlyAssignedJob();
			session.Dispose();
			// Only looked up after `Dispose`, because the draft is written as the window closes;
			// the pattern skips the delete when no draft exists.
			if (session.Form.DocumentMetadataRepository.GetByJobId(job) is { } draft)
			{
				session.Form.DocumentMetadataRepository.Delete(draft.Id);
			}
		}

		[Fact]
		public async Task An_assigned_job_loads_its_document_and_information_and_the_word_options_switch_the_side_panels()
		{
			var session = await AssignedBri2001();
			try
			{
				Assert.Equal("BRI-2001", session.Form.Job.JobIdentifier);
				Assert.Equal("wordTabPage", session.SelectedTab);
				using var http = new HttpClient();
				// The base address comes from `EVVOTIA_TYPIST_API_URL`; the served partial
				// document and the editor text are compared after trimming, so trailing paragraph
				// marks do not count.
				var served = WorkTests.TextOf(await http.GetByteArrayAsync(Environment.GetEnvironmentVariable("EVVOTIA_TYPIST_API_URL") + "/files/bri-2001-partial.docx"));
				Assert.Equal(served.Trim(), WorkTests.EditorText(session).Trim());

				// The job's history holds a typist's comment: the instructions show; the grammar check replaces the side panel.
				using var options = await session.PageOf<WordOptions>();
				Assert.True(await options.WaitFor("[...document.querySelectorAll('label')].some(l => l.textContent.includes('Show Instructions') && l.querySelector('input').checked)"));
				// `Field` reads a non-public control; `Visible` is read on the session's UI thread
				// through `Invoke`.
				Assert.True(session.Invoke(() => session.Field<Control>("instructionsBlazorWebView").Visible));
				await options.Evaluate("[...document.querySelectorAll('label')].find(l => l.textContent.includes('Show Instructions')).querySelector('input').click()");
				Assert.True(await session.WaitUntil(() => !session.Field<Control>("instructionsBlazorWebView").Visible));
				// A grammar check that fails (its service out of reach) runs again when ticked again.
				const string grammarCheck = "[...document.querySelectorAll('label')].find(l => l.textContent.includes('Grammar Check')).querySelector('input').click()";
				var languageTool = Environment.GetEnvironmentVariable("EVVOTIA_LANGUAGETOOL_URL");
				// Nothing listens on loopback port 1, so the check's request fails; the variable
				// is set only around the first tick.
				Environment.SetEnvironmentVariable("EVVOTIA_LANGUAGETOOL_URL", "http://127.0.0.1:1/v2/check");
				try
				{
					await options.Evaluate(grammarCheck);
					// The grammar panel shows even though the check then fails with a message box.
					Assert.True(await session.WaitUntil(() => session.Field<Control>("grammarCheckerBlazorWebView").Visible));
					Assert.EndsWith("An error occurred when trying to run the grammar check, please try again", await session.CloseMessageBox());
				}
				finally
				{
					// Restored in `finally` so the later ticks, and other tests, reach the real
					// service.
					Environment.SetEnvironmentVariable("EVVOTIA_LANGUAGETOOL_URL", languageTool);
				}
				Assert.True(await session.NoMessageBoxOpen());
				// The first click after the failure unticks the option and hides the panel; the
				// second runs the check again against the restored service.
				await options.Evaluate(grammarCheck);
				Assert.True(await session.WaitUntil(() => !session.Field<Control>("grammarCheckerBlazorWebView").Visible));
				await options.Evaluate(grammarCheck);
				Assert.EndsWith("No grammatical or spelling errors were found!", await session.CloseMessageBox());
				Assert.True(session.Form.Job.GrammarWasChecked);
				await options.Evaluate("[...document.querySelectorAll('label')].find(l => l.textContent.includes('Show Word List')).querySelector('input').click()");
				Assert.True(await session.WaitUntil(() => !session.Field<Control>("wordListsPanel").Visible));

				// Notes clicked twice: the window closed first keeps its own text (once no message box holds the closes back).
				Assert.True(await session.NoMessageBoxOpen());
				await options.Click("Notes");
				var first = await session.OpenForm<NotesForm>();
				await options.Click("Notes");
				// The predicate skips the first window, so `second` is the newly opened one.
				var second = await session.OpenForm<NotesForm>(f => f != first);
				session.Invoke(() =>
				{
					// Both texts are set before either window closes, so each window's close
					// writes its own text to the draft.
					first.Controls.Find("notesTextBox", true).Single().Text = "Check the drug names.";
					second.Controls.Find("notesTextBox", true).Single().Text = "Second window.";
					first.Close();
				});
				// Re-reads the draft from the repository on each call, so `WaitUntil` sees each
				// close's write.
				string notes() => session.Form.DocumentMetadataRepository.GetByJobId(session.Form.Job.Id).Notes;
				// The second argument shows the notes actually stored when the wait fails.
				Assert.True(await session.WaitUntil(() => notes() == "Check the drug names."), notes());
				session.Invoke(second.Close);
				Assert.True(await session.WaitUntil(() => notes() == "Second window."), notes());

				using var information = await session.PageOf<JobInformation>();
				// Textarea values are added to the page text, since the information may sit in a
				// textarea rather than in `innerText`.
				const string shown = "document.body.innerText + [...document.querySelectorAll('textarea')].map(t => t.value).join()";
				Assert.True(await information.WaitFor($"({shown}).includes('Drug names as spoken')"), await information.Evaluate(shown));
				Assert.Contains("Typed to 0:04", await information.Evaluate(shown));
				Assert.Contains("BRI-2001", await information.Text());
			}
			finally
			{
				await Return(session);
			}
		}

		[Fact]
		public async Task Double_clicking_a_contact_or_a_word_list_entry_inserts_it_into_the_document()
		{
			var session = await AssignedBri2001();
			try
			{
				// Each page is disposed before the next one is opened.
				using (var words = await session.PageOf<WordList>())
				{
					await words.DoubleClick("metoprolol");
					Assert.True(await session.WaitUntil(() => WorkTests.EditorText(session).Contains("metoprolol")));
				}
				using (var evlaLinWords = await session.PageOf<EvlaLinWordList>())
				{
					await evlaLinWords.DoubleClick("crosstalk");
					Assert.True(await session.WaitUntil(() => WorkTests.EditorText(session).Contains("crosstalk")));
				}
				using var addressBook = await session.PageOf<AddressBook>();
				// Opening the address book page moves the main form to its tab; after the insert
				// the next assertion expects the word tab again.
				Assert.Equal("addressBookTabPage", session.SelectedTab);
				await addressBook.DoubleClick("Okafor");
				// A single double-click inserts both the contact's full name and the clinic.
				Assert.True(await session.WaitUntil(() => WorkTests.EditorText(session).Contains("Ada Okafor")));
				Assert.Contains("Brightside Clinic", WorkTests.EditorText(session));
				Assert.Equal("wordTabPage", session.SelectedTab);
			}
			finally
			{
				await Return(session);
			}
		}

		[Fact]
		public async Task Opening_a_template_merges_it_at_the_end_and_records_its_use()
		{
			var session = await AssignedBri2001();
			try
			{
				// Taken before the merge, so the check that follows can show the old text still
				// leads the document.
				var before = WorkTests.EditorText(session).TrimEnd();
				using var templates = await session.PageOf<Templates>();
				Assert.True(await templates.WaitFor("document.body.innerText.includes('Clinic visit note')"));
				await templates.Evaluate("[...document.querySelectorAll('tr')].find(r => r.textContent.includes('Clinic visit note')).querySelector('button').click()");
				var viewer = await session.OpenForm<ViewTemplateForm>();
				// `PerformClick` is run on the UI thread that owns the viewer form.
				session.Invoke(() => ((Button)viewer.Controls.Find("insertAtEndButton", true).Single()).PerformClick());

				using var http = new HttpClient();
				var template = WorkTests.TextOf(await http.GetByteArrayAsync(Environment.GetEnvironmentVariable("EVVOTIA_TYPIST_API_URL") + "/files/clinic-visit.docx")).Trim();
				// The trimmed template text must end the document, so it was merged after the
				// existing text.
				Assert.True(await session.WaitUntil(() => WorkTests.EditorText(session).TrimEnd().EndsWith(template)));
				Assert.StartsWith(before, WorkTests.EditorText(session));
				Assert.True(await session.WaitUntil(() => session.SelectedTab == "wordTabPage"));
				var used = await StandInServer.Get(Admin, Password, "/typist/2/jobusedtemplates");
				Assert.Contains(used.EnumerateArray(), a => a.GetProperty("templateId").GetInt32() == 3);
			}
			finally
			{
				await Return(session);
			}
		}

		[Fact]
		public async Task A_job_that_needs_proofing_opens_with_the_default_rating_form_and_is_submitted_with_the_status_chosen_last()
		{
			var session = await AssignedBri2001("ACM-1003");
			try
			{
				// The `job` argument picks a job in proofreading, so the editor holds the typed
				// document and the ratings editor is filled.
				Assert.Equal(EvvoTia.DataAccess.SqLite.JobStatus.AssignedToProofreader, session.Form.Job.JobStatus);
				using var http = new HttpClient();
				var typed = WorkTests.TextOf(await http.GetByteArrayAsync(Environment.GetEnvironmentVariable("EVVOTIA_TYPIST_API_URL") + "/files/acm-1003-typed.docx"));
				Assert.Equal(typed.Trim(), WorkTests.EditorText(session).Trim());
				var ratings = session.NotificationService.RatingsRichEditControl;
				// The ratings editor holds the text of the default proofreading form resource,
				// compared after trimming.
				Assert.Equal(WorkTests.TextOf(EvvoTia.Properties.Resources.ProofreadingForm).Trim(), session.Invoke(() => ratings.Document.GetText(ratings.Document.Range)).Trim());
				Assert.True(await session.WaitUntil(() => ratings.Visible));

				// Send back to typing, ticked under Reject, does not follow the status to Complete.
				using var submission = await WorkTests.SubmissionPage(session);
				await submission.Click("Submit");
				await submission.Evaluate(string.Format(WorkTests.ClickChoice, "Reject (ONLY"));
				Assert.True(await submission.WaitFor("document.body.innerText.includes('send back to typing')"));
				await submission.Evaluate(string.Format(WorkTests.ClickChoice, "send back to typing"));
				Assert.True(await submission.WaitFor(string.Format(WorkTests.Choice, "send back to typing") + ".checked"));
				await submission.Evaluate(string.Format(WorkTests.ClickChoice, "Complete, Ready For Client"));
				// Each submit is stopped by one warning box, in this order: unheard audio, then no
				// grammar check; each box is closed before the next click.
				foreach (var warning in new[] { "haven't listened to all of the audio", "without performing a grammar check" })
				{
					await submission.Click("Submit This Job Now");
					Assert.Contains(warning, await session.CloseMessageBox());
				}
				// With both warnings passed, the third submit goes through and the form no longer
				// holds a job.
				await submission.Click("Submit This Job Now");
				Assert.True(await session.WaitUntil(() => session.Form.Job == null));
			}
			finally
			{
				await Return(session);
			}
		}
	}
}

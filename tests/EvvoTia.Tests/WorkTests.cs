using DevExpress.XtraRichEdit;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using EvvoTia.Pages;

namespace EvvoTia.Tests
{
	// Jobs 5, 7, 8, 9, 11 and 34: the Status page's At Work, the offer, Not At Work, and the job's
	// submission, for the ordinary typist against the stand-in server and azurite.
	public class WorkTests
	{
		const string Typist = "typist@evvotia.test", Password = "Typist#1";

		// Scripts for the input of the choice (a .form-check) whose text holds {0}: the input, and a click on it.
		internal const string Choice = "[...document.querySelectorAll('.form-check')].find(d => d.textContent.includes('{0}')).querySelector('input')";
		internal const string ClickChoice = Choice + ".click()";

		internal static string TextOf(byte[] document)
		{
			using var server = new RichEditDocumentServer();
			server.LoadDocument(document);
			return server.Document.GetText(server.Document.Range);
		}

		internal static string EditorText(MainFormSession session) => session.Invoke(() =>
			session.NotificationService.WordRichEditControl.Document.GetText(session.NotificationService.WordRichEditControl.Document.Range));

		internal static async Task<byte[]> Blob(string url)
		{
			var blob = new CloudBlockBlob(new Uri(url), CloudStorageAccount.Parse("UseDevelopmentStorage=true").Credentials);
			using var stream = new MemoryStream();
			await blob.DownloadToStreamAsync(stream);
			return stream.ToArray();
		}

		// The Job Submission page, once the player's page is up: its Submit asks the player for the audio position.
		internal static async Task<CdpPage> SubmissionPage(MainFormSession session)
		{
			using (await session.PageOf<AudioAndTicket>())
			{
			}
			return await session.PageOf<JobSubmission>();
		}

		// At Work, then the offer's Accept: the job loads into the editor on the Word tab.
		static async Task<CdpPage> AcceptOffer(MainFormSession session)
		{
			var status = await session.PageOf<Status>();
			await status.Click("At Work");
			await status.Click("Accept");
			Assert.True(await session.WaitUntil(() => session.Form.DocumentLoaded && session.Form.Job != null));
			return status;
		}

		[Fact]
		public async Task An_accepted_job_opens_on_the_word_tab_and_not_at_work_keeps_its_draft_for_the_next_load()
		{
			using var session = new MainFormSession(Typist, Password);
			try
			{
				using var status = await AcceptOffer(session);
				var job = session.Form.Job;
				Assert.Equal("wordTabPage", session.SelectedTab);
				Assert.Equal("AssignedToTypist", (await StandInServer.Get(Typist, Password, "/typist/1/job")).GetProperty("jobStatus").GetString());
				session.Invoke(() => session.NotificationService.WordRichEditControl.Document.AppendText("Draft kept over the break."));

				await status.Click("Not At Work");
				Assert.True(await session.WaitUntil(() => session.Form.Job == null));
				Assert.Equal("statusTabPage", session.SelectedTab);
				Assert.Contains("Draft kept over the break.", TextOf(session.Form.DocumentMetadataRepository.GetByJobId(job.Id).DocumentBytes));

				// The job stays the typist's: At Work loads it again, from the local draft.
				session.Invoke(() => session.NotificationService.WordRichEditControl.CreateNewDocument(false));
				await status.Click("At Work");
				Assert.True(await session.WaitUntil(() => session.Form.DocumentLoaded && session.Form.Job != null));
				Assert.Equal(job.Id, session.Form.Job.Id);
				Assert.Contains("Draft kept over the break.", EditorText(session));
			}
			finally
			{
				await session.NotificationService.ApiService.ReturnCurrentlyAssignedJob();
			}
		}

		[Fact]
		public async Task Declining_the_offer_returns_the_job_to_the_queue()
		{
			using var session = new MainFormSession(Typist, Password);
			using var status = await session.PageOf<Status>();
			await status.Click("At Work");
			Assert.True(await status.WaitFor("document.body.innerText.includes('secs to accept')"));
			var offered = session.Form.Job.Id;

			await status.Click("Cancel");
			Assert.True(await status.WaitFor("document.body.innerText.includes('Not At Work') && !document.body.innerText.includes('secs to accept')"));
			var jobs = await StandInServer.Get("admin@evvotia.test", "Admin#1", "/typist/2/activejobs");
			var job = jobs.EnumerateArray().Single(j => j.GetProperty("id").GetInt32() == offered);
			Assert.Equal("Queued", job.GetProperty("jobStatus").GetString());
		}

		[Fact]
		public async Task Submitting_warns_once_of_unheard_audio_and_no_grammar_check_then_uploads_the_document_that_a_partial_opens_with_at_the_next_accept()
		{
			using var session = new MainFormSession(Typist, Password);
			using (await AcceptOffer(session))
			{
			}
			var job = session.Form.Job;
			session.Invoke(() => session.NotificationService.WordRichEditControl.Document.AppendText("Submitted by the test."));
			session.Invoke(session.Form.AutoSaveDocument);

			using var submission = await SubmissionPage(session);
			await submission.Click("Submit");
			Assert.True(await submission.WaitFor("document.body.innerText.includes('Partial or Group')"));
			// A Partial's end position typed over, once Submit has filled it from the player, stays as the dialog renders again.
			await submission.Evaluate(string.Format(ClickChoice, "Partial or Group"));
			const string end = "[...document.querySelectorAll('.row')].find(r => r.textContent.includes('Typing Position End')).querySelector('input')";
			Assert.True(await submission.WaitFor($"/^\\d\\d:\\d\\d:\\d\\d$/.test({end}.value)"));
			await submission.Evaluate($"(() => {{ const e = {end}; e.value = '00:00:07'; e.dispatchEvent(new Event('change', {{ bubbles: true }})); }})()");
			await Task.Delay(500);
			Assert.Equal("00:00:07", await submission.Evaluate(end + ".value"));
			await submission.Evaluate(string.Format(ClickChoice, "Complete, Ready For Client"));
			await submission.Click("Submit This Job Now");
			Assert.Contains("haven't listened to all of the audio", await session.CloseMessageBox());
			await submission.Click("Submit This Job Now");
			Assert.Contains("without performing a grammar check", await session.CloseMessageBox());
			// Each warning is given once, so the job goes as the Partial chosen again.
			await submission.Evaluate(string.Format(ClickChoice, "Partial or Group"));
			await submission.Click("Submit This Job Now");
			Assert.True(await session.WaitUntil(() => session.Form.Job == null));

			Assert.Equal("statusTabPage", session.SelectedTab);
			Assert.True(session.Form.DocumentMetadataRepository.GetByJobId(job.Id).IsSubmitted);
			var submitted = (await StandInServer.Get(Typist, Password, "/typist/1/jobs")).EnumerateArray().Single(j => j.GetProperty("id").GetInt32() == job.Id);
			var documentUrl = submitted.GetProperty("jobDocumentUrl").GetString();
			Assert.StartsWith("http://127.0.0.1:10000/devstoreaccount1/customerjobdocument/", documentUrl);
			Assert.Contains("Submitted by the test.", TextOf(await Blob(documentUrl)));

			// The partial comes back to the typist with the uploaded document, read from its plain URL.
			try
			{
				session.Invoke(() => session.NotificationService.WordRichEditControl.CreateNewDocument(false));
				using (await AcceptOffer(session))
				{
				}
				Assert.Equal(job.Id, session.Form.Job.Id);
				Assert.Contains("Submitted by the test.", EditorText(session));
			}
			finally
			{
				await session.NotificationService.ApiService.ReturnCurrentlyAssignedJob();
			}
		}
	}
}

/*
 * Drives the main form's training screens for two trainees and an admin, checking the form's
 * state, the pages' DOM and the server after each step. The trainee tests start a training job
 * from the Training Jobs page and submit it through the WorkTests submission flow, or read an
 * admin's corrections in a ViewCorrectionForm. The admin tests work on trainee2's row of the
 * Typist Training Jobs page: claiming and releasing it, then reviewing training job 3 with
 * comments from the training side navigation. Editor and form members are read through
 * session.Invoke, because the controls belong to the form's UI thread.
 */
using System.IO.Compression;
using DevExpress.XtraRichEdit;
using EvvoTia.Pages;

namespace EvvoTia.Tests
{
	// Jobs 35 and 41–47: a trainee's training jobs, and an admin's review of a trainee's submitted one.
	public class TrainingTests
	{
		/// <summary>
		/// Downloads a file from the /files path of the API named by EVVOTIA_TYPIST_API_URL and
		/// returns its trimmed plain text, for comparison with an editor's trimmed text.
		/// </summary>
		static async Task<string> ServedText(string file)
		{
			using var http = new HttpClient();
			return WorkTests.TextOf(await http.GetByteArrayAsync(Environment.GetEnvironmentVariable("EVVOTIA_TYPIST_API_URL") + "/files/" + file)).Trim();
		}

		[Fact]
		public async Task A_trainee_starts_the_next_training_job_with_its_pdf_and_submits_it()
		{
			// Training job 1 of this trainee awaits review: training job 2 is next.
			using var session = new MainFormSession("trainee2@evvotia.test", "Trainee#2");
			using var trainingJobs = await session.PageOf<TrainingJobs>();
			Assert.True(await trainingJobs.WaitFor("[...document.querySelectorAll('button')].some(b => b.textContent === 'Training Job 2' && !b.disabled)"));
			// Evaluate returns the script's result as text, so the disabled flag is compared with
			// the string True.
			Assert.Equal("True", await trainingJobs.Evaluate("[...document.querySelectorAll('button')].find(b => b.textContent === 'Training Job 3').disabled"));
			await trainingJobs.Click("Training Job 2");
			Assert.Contains("There is a PDF on this training job.", await session.CloseMessageBox());
			// The wait covers both the document load and the training job being set on the form.
			Assert.True(await session.WaitUntil(() => session.Form.DocumentLoaded && session.Form.TypistTrainingJob != null));
			Assert.Equal(2, session.Form.TypistTrainingJob.TrainingJob.TrainingJobNumber);
			Assert.Equal("wordTabPage", session.SelectedTab);
			// wordPdfViewer is a private field of the form, read by name.
			Assert.True(await session.WaitUntil(() => session.Field<Control>("wordPdfViewer").Visible));

			session.Invoke(() => session.NotificationService.WordRichEditControl.Document.AppendText("Handout spellings followed."));
			using var submission = await WorkTests.SubmissionPage(session);
			await submission.Click("Submit");
			await submission.Evaluate(string.Format(WorkTests.ClickChoice, "Complete, Ready For Client"));
			await submission.Click("Submit This Job Now");
			Assert.True(await session.WaitUntil(() => session.Form.TypistTrainingJob == null));

			Assert.Equal("statusTabPage", session.SelectedTab);
			// The server's training jobs for typist 4 must list job 2 as Complete, and the blob at
			// its documentUrl must hold the appended text.
			var submitted = (await StandInServer.Get("trainee2@evvotia.test", "Trainee#2", "/typist/4/typisttrainingjobs")).EnumerateArray().Single(t => t.GetProperty("trainingJobId").GetInt32() == 2);
			Assert.Equal("Complete", submitted.GetProperty("trainingJobStatus").GetString());
			Assert.Contains("Handout spellings followed.", WorkTests.TextOf(await WorkTests.Blob(submitted.GetProperty("documentUrl").GetString())));
		}

		[Fact]
		public async Task A_trainee_sees_the_feedback_on_a_reviewed_training_job()
		{
			using var session = new MainFormSession("trainee@evvotia.test", "Trainee#1");
			using var trainingJobs = await session.PageOf<TrainingJobs>();
			await trainingJobs.Click("Feedback");
			var correction = await session.OpenForm<ViewCorrectionForm>();
			Assert.Equal("Training Job 1 - Corrections", session.Invoke(() => correction.Text));
			var editor = session.Invoke(() => (RichEditControl)correction.Controls.Find("correctionRichEditControl", true).Single());
			// The correction editor must show the served corrected document's text, with both
			// sides trimmed.
			Assert.Equal(await ServedText("ttj-1-corrected.docx"), session.Invoke(() => editor.Document.GetText(editor.Document.Range)).Trim());
			session.Invoke(correction.Close);
		}

		[Fact]
		public async Task An_admin_claims_and_releases_a_trainee()
		{
			using var session = new MainFormSession("admin@evvotia.test", "Admin#1");
			using var trainees = await session.PageOf<TypistTrainingJobs>();
			// The row is looked up again each time the script runs, so it follows the row across
			// re-renders.
			const string row = "[...document.querySelectorAll('tr')].find(r => r.textContent.includes('trainee2@evvotia.test'))";
			Assert.True(await trainees.WaitFor(row + " !== undefined"));
			await trainees.Evaluate(row + ".querySelector('button').click()");
			// The row's button toggles between Claim and Release.
			Assert.True(await trainees.WaitFor(row + ".querySelector('button').textContent === 'Release'"));
			Assert.Equal("Adam Proofer", (await StandInServer.Get("admin@evvotia.test", "Admin#1", "/typist/email/trainee2@evvotia.test")).GetProperty("trainingJobReviewerName").GetString());
			await trainees.Evaluate(row + ".querySelector('button').click()");
			Assert.True(await trainees.WaitFor(row + ".querySelector('button').textContent === 'Claim'"));
			// Releasing removes the reviewer property altogether, so TryGetProperty is used
			// instead of a null check.
			Assert.False((await StandInServer.Get("admin@evvotia.test", "Admin#1", "/typist/email/trainee2@evvotia.test")).TryGetProperty("trainingJobReviewerName", out _));
		}

		[Fact]
		public async Task An_admin_comments_a_trainees_training_job_approves_it_and_uploads_the_comments()
		{
			using var session = new MainFormSession("admin@evvotia.test", "Admin#1");
			using var trainees = await session.PageOf<TypistTrainingJobs>();
			const string row = "[...document.querySelectorAll('tr')].find(r => r.textContent.includes('trainee2@evvotia.test'))";
			// The wait requires both the row and its link, which opens the review tab.
			Assert.True(await trainees.WaitFor(row + " !== undefined && " + row + ".querySelector('a') !== null"));
			await trainees.Evaluate(row + ".querySelector('a').click()");
			Assert.True(await session.WaitUntil(() => session.SelectedTab == "trainingJobReviewTabPage"));
			var editor = session.NotificationService.TrainingJobRichEditControl;
			Assert.Equal(await ServedText("ttj-3-typed.docx"), session.Invoke(() => editor.Document.GetText(editor.Document.Range)).Trim());

			using var sideNav = await session.PageOf<TrainingJobSideNav>();
			session.Invoke(() =>
			{
				editor.Focus();
				// Focuses the editor and selects its first four characters as the range for the
				// comments.
				editor.Document.Selection = editor.Document.CreateRange(0, 4);
			});
			// Waits until the list holds more than one option, then takes the second option's
			// value.
			Assert.True(await sideNav.WaitFor("document.querySelector('select').options.length > 1"));
			var comment = await sideNav.Evaluate("document.querySelector('select').options[1].value");
			await sideNav.Set("select", comment);
			// Added twice over the same words: both comments hold the whole text.
			await sideNav.Click("Add Comment");
			// The wait for each count keeps the second Add Comment from running before the first
			// has landed.
			Assert.True(await session.WaitUntil(() => editor.Document.Comments.Count == 1));
			await sideNav.Click("Add Comment");
			Assert.True(await session.WaitUntil(() => editor.Document.Comments.Count == 2));

			await sideNav.Evaluate("document.querySelector('#approveModal .btn-primary').click()");
			Assert.True(await sideNav.WaitFor("document.body.innerText.includes('Submission Type: Approved')"));
			var reviewed = await StandInServer.Get("admin@evvotia.test", "Admin#1", "/typist/4/trainingjob/3");
			Assert.Equal("Approved", reviewed.GetProperty("trainingJobStatus").GetString());

			await sideNav.Evaluate("document.querySelector('#uploadModal .btn-primary').click()");
			Assert.True(await session.WaitUntil(() => session.SelectedTab == "typistTrainingJobsTabPage"));
			// A paint that throws hides the control behind Mono's red cross.
			var tabs = session.Field<TabControl>("mainTabControl");
			// Refresh forces a paint now, so a paint exception shows before Visible is read.
			session.Invoke(tabs.Refresh);
			Assert.True(session.Invoke(() => tabs.Visible), "the main window shows a red cross");
			var corrected = (await StandInServer.Get("admin@evvotia.test", "Admin#1", "/typist/4/trainingjob/3")).GetProperty("correctedDocumentUrl").GetString();
			using var docx = new ZipArchive(new MemoryStream(await WorkTests.Blob(corrected)));
			using var comments = new StreamReader(docx.GetEntry("word/comments.xml").Open());
			// The text after the value's first space is what the stored comment contains: 'a b c'
			// gives 'b c'.
			var text = comment.Split(' ', 2)[1].Trim();
			// Splitting yields one more piece than there are occurrences, so two comments give
			// three pieces and Length - 1 must be 2.
			Assert.Equal(2, (await comments.ReadToEndAsync()).Split(text).Length - 1);
		}
	}
}

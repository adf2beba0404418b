using System.Text.Json;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using EvvoTia.Models;
using EvvoTia.Pages;
using EvvoTia.Repositories;

namespace EvvoTia.Tests
{
	// Issue 8 in the running program: the job's audio in AudioAndTicket driven by the simulated foot
	// pedal, the pedal settings saved from the Settings page, and speaker labels from the AssemblyAI
	// stand-in through WordOptions.
	public class AudioJobTests
	{
		const string Player = "document.getElementById('belvoViaAudioPlayer')";

		// On the Admin page the admin assigns himself a queued job with 8 s of audio and two speakers
		// (ACM-1004, job type 4, or BRI-2002, job type 2).
		static async Task<MainFormSession> AssignedJobWithSpeakers()
		{
			var session = new MainFormSession("admin@evvotia.test", "Admin#1");
			using var admin = await session.PageOf<Admin>();
			const string Row = "[...document.querySelectorAll('tr')].find(r => /ACM-1004|BRI-2002/.test(r.textContent) && r.textContent.includes('Queued'))";
			Assert.True(await admin.WaitFor(Row + " !== undefined"));
			await admin.Evaluate(Row + ".querySelector('button').click()");
			Assert.True(await session.WaitUntil(() => session.Form.DocumentLoaded && session.Form.Job != null));
			return session;
		}

		// The job goes back to the queue and its local draft (saved as the window closes) is dropped.
		internal static async Task Return(MainFormSession session)
		{
			var jobId = session.Form.Job?.Id;
			await session.NotificationService.ApiService.ReturnCurrentlyAssignedJob();
			session.Dispose();
			if (jobId != null && session.Form.DocumentMetadataRepository.GetByJobId(jobId.Value) is { } draft)
			{
				session.Form.DocumentMetadataRepository.Delete(draft.Id);
			}
		}

		// The page of a view (of any form on the session's thread), brought to the front: headless
		// Chromium loads a page's media only once the page has been visible.
		internal static async Task<CdpPage> ShownPageOf(MainFormSession session, BlazorWebView view)
		{
			using var http = new HttpClient();
			var debugging = $"http://127.0.0.1:{MainFormSession.DebuggingPort}/json";
			for (var deadline = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < deadline; await Task.Delay(200))
			{
				var url = session.Invoke(() => view.Url)?.ToString();
				if (url == null)
				{
					continue;
				}
				foreach (var target in JsonDocument.Parse(await http.GetStringAsync(debugging)).RootElement.EnumerateArray()
					.Where(t => t.GetProperty("type").GetString() == "page" && t.GetProperty("url").GetString().StartsWith(url)))
				{
					await http.GetStringAsync($"{debugging}/activate/{target.GetProperty("id").GetString()}");
					var page = await CdpPage.Connect(target.GetProperty("webSocketDebuggerUrl").GetString());
					if (await page.WaitFor("document.querySelector('#app') !== null && document.querySelector('#app').children.length > 0"))
					{
						return page;
					}
					page.Dispose();
				}
			}
			throw new TimeoutException("the view's page did not show");
		}

		[Fact]
		public async Task A_press_of_the_rewind_pedal_moves_the_audio_back_by_the_configured_seconds()
		{
			var pedalFile = Path.GetTempFileName();
			Environment.SetEnvironmentVariable("EVVOTIA_SIMULATED_PEDAL", "Test Pedal;" + pedalFile);
			var session = await AssignedJobWithSpeakers();
			try
			{
				Assert.True(await session.WaitUntil(() => session.Form.FootPedal?.FootPedalName == "Test Pedal"));
				using var audio = await ShownPageOf(session, session.Field<BlazorWebView>("audioAndTicketBlazorWebView"));
				Assert.True(await audio.WaitFor(Player + ".readyState >= 1"), "the job's audio did not load");
				await audio.Evaluate(Player + ".currentTime = 6");

				var settings = session.Invoke(() => session.Form.FootPedalMetadataModel);
				var rewindButton = new[] { settings.Button0PedalType, settings.Button1PedalType, settings.Button2PedalType }.ToList().IndexOf(PedalType.Rewind);
				File.WriteAllText(pedalFile, rewindButton.ToString());
				Assert.True(await audio.WaitFor($"Math.abs({Player}.currentTime - {Math.Max(0, 6 - settings.PedalBackSeconds)}) < 0.01"),
					"the audio is at " + await audio.Evaluate(Player + ".currentTime"));
				File.WriteAllText(pedalFile, "");
			}
			finally
			{
				await Return(session);
				Environment.SetEnvironmentVariable("EVVOTIA_SIMULATED_PEDAL", null);
				File.Delete(pedalFile);
			}
		}

		[Fact]
		public async Task Saving_the_foot_pedal_settings_keeps_them_in_the_local_store()
		{
			using var session = new MainFormSession("typist@evvotia.test", "Typist#1");
			using var settings = await session.PageOf<Settings>();
			await settings.Click("Foot Pedal");
			Assert.True(await settings.WaitFor("document.querySelector('#footPedalModal').classList.contains('show')"));
			// Forward on the left pedal, play/pause on the right, rewind in the middle; 2, 4 and 1 seconds.
			await settings.Evaluate("""
				(() => {
				const set = (element, value) => { element.value = value; element.dispatchEvent(new Event('change', { bubbles: true })); };
				const selects = document.querySelectorAll('#footPedalModal select'), numbers = document.querySelectorAll('#footPedalModal input[type=number]');
				set(selects[0], 'Left'); set(selects[1], 'Right'); set(selects[2], 'Middle');
				set(numbers[0], '2'); set(numbers[1], '4'); set(numbers[2], '1');
				})()
				""");
			await settings.Click("Save", "#footPedalModal button");
			Assert.EndsWith("Settings saved!", await session.CloseMessageBox());

			var saved = new FootPedalMetadataRepository().Get();
			Assert.Equal((PedalType.Forward, PedalType.Rewind, PedalType.PlayOrPause, 2, 4, 1),
				(saved.Button0PedalType, saved.Button1PedalType, saved.Button2PedalType, saved.PedalBackSeconds, saved.PedalForwardSeconds, saved.SnapBackSeconds));
		}

		[Fact]
		public async Task Load_Speakers_fills_the_transcript_of_a_seeded_job_and_shows_the_current_speaker()
		{
			var session = await AssignedJobWithSpeakers();
			try
			{
				using var options = await session.PageOf<WordOptions>();
				// The audio page hands the job's streams to the main form once it has loaded them.
				Assert.True(await session.WaitUntil(() => session.Form.JobStreams.Count > 0));
				await options.Click("Load Speakers");
				Assert.Equal("Success: Speaker labels loaded", await session.CloseMessageBox());

				Assert.Equal(new[] { "A", "B" }, session.Invoke(() => session.Form.TranscriptModel.utterances.Select(u => u.speaker).Distinct().ToArray()));
				// The audio is at its start, in speaker A's utterance.
				Assert.True(await options.WaitFor("document.body.innerText.includes('Speaker: A')"));
			}
			finally
			{
				await Return(session);
			}
		}

		[Fact]
		public async Task Load_Speakers_with_the_service_out_of_reach_tells_the_error_and_brings_the_button_back()
		{
			var address = Environment.GetEnvironmentVariable("EVVOTIA_ASSEMBLYAI_URL");
			Environment.SetEnvironmentVariable("EVVOTIA_ASSEMBLYAI_URL", "http://127.0.0.1:1/v2/transcript");
			MainFormSession session = null;
			try
			{
				session = await AssignedJobWithSpeakers();
				using var options = await session.PageOf<WordOptions>();
				Environment.SetEnvironmentVariable("EVVOTIA_ASSEMBLYAI_URL", address);
				Assert.True(await session.WaitUntil(() => session.Form.JobStreams.Count > 0));
				await options.Click("Load Speakers");
				Assert.StartsWith("Error: Unable get speaker labels. Error:", await session.CloseMessageBox());
				Assert.True(await options.WaitFor("[...document.querySelectorAll('button')].some(b => b.textContent.trim() === 'Load Speakers')"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("EVVOTIA_ASSEMBLYAI_URL", address);
				if (session != null)
				{
					await Return(session);
				}
			}
		}
	}
}

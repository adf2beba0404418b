namespace EvvoTia.Tests
{
	// Jobs 3 and 4: the main window after a login through its own dialog, and Logout.
	public class SessionTests
	{
		[Fact]
		public async Task Login_shows_the_status_page_and_logout_closes_the_window_reporting_not_at_work()
		{
			using var session = new MainFormSession("typist@evvotia.test", "Typist#1");
			Assert.Equal("EvvoTia - Tina Typer", session.Invoke(() => session.Form.Text));
			using var status = await session.PageOf<EvvoTia.Pages.Status>();
			Assert.Contains("Not At Work", await status.Text());

			await status.Click("On Break");
			Assert.True(await status.WaitFor("document.body.innerText.includes('You are On Break')"));
			// A click while a broadcast's message box is up is dropped (Mono ignores the close behind it): the typist clicks again.
			for (var tries = 0; tries < 3 && !session.Closed.IsCompleted; tries++)
			{
				try
				{
					await status.Click("Logout");
				}
				catch (System.Net.WebSockets.WebSocketException)
				{
					// The window closed (and its page with it) meanwhile
				}
				await Task.WhenAny(session.Closed, Task.Delay(10000));
			}
			Assert.True(session.Closed.IsCompleted);
			var typist = await StandInServer.Get("typist@evvotia.test", "Typist#1", "/typist/email/typist@evvotia.test");
			Assert.Equal("NotAtWork", typist.GetProperty("status").GetString());
		}
	}
}

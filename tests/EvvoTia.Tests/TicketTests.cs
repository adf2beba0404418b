/*
 * Drives the Tickets page of a signed-in typist through MainFormSession and checks each step
 * twice: in the page's DOM, through scripts evaluated in it, and on the server, through
 * StandInServer.Get with the typist's credentials. Each test opens its own session and page and
 * disposes both. Validation errors and confirmations appear as message boxes, and CloseMessageBox
 * dismisses each one and returns its text before the next click. The later tests rely on seeded
 * tickets: ticket 3 titled 'Swap Tuesday shift' and ticket 1 titled 'Second speaker on BRI-2001'.
 */
using System.Text.Json;
using EvvoTia.Pages;

namespace EvvoTia.Tests
{
	// Jobs 36–40: the typist's tickets on the Tickets page, against the stand-in server.
	public class TicketTests
	{
		const string Typist = "typist@evvotia.test", Password = "Typist#1";

		// The typist's ticket as the server lists it among the open or the closed ones.
		static async Task<JsonElement> ServerTicket(int id)
		{
			// Both lists are fetched so that a ticket is found whatever its status; the
			// close-and-reopen test reads ticket 3 in each state.
			var open = await StandInServer.Get(Typist, Password, "/ticket/typist/1/open");
			var closed = await StandInServer.Get(Typist, Password, "/ticket/typist/1/closed");
			// Single throws if the id is in neither list or appears more than once, so the test
			// fails instead of reading the wrong ticket.
			return open.EnumerateArray().Concat(closed.EnumerateArray()).Single(t => t.GetProperty("id").GetInt32() == id);
		}

		[Fact]
		public async Task A_ticket_needs_a_subject_and_a_message_and_is_then_created()
		{
			using var session = new MainFormSession(Typist, Password);
			using var tickets = await session.PageOf<Tickets>();
			await tickets.Click("Create Ticket");
			// The new ticket is set up once the recent jobs have loaded: General is chosen.
			Assert.True(await tickets.WaitFor("document.querySelector('#createTicketModal select').value === '1'"));
			// With both fields empty, the subject check must fire first; the message rule is
			// tested only once a subject is set.
			await tickets.Evaluate("document.querySelector('#createTicketModal .btn-primary').click()");
			Assert.Contains("Please enter a valid subject line", await session.CloseMessageBox());
			await tickets.Set("#createTicketModal input[maxlength='100']", "Audio skips at the end");
			await tickets.Evaluate("document.querySelector('#createTicketModal .btn-primary').click()");
			Assert.Contains("Please enter a message", await session.CloseMessageBox());
			await tickets.Set("#createTicketModal textarea", "The last seconds are silent.");
			await tickets.Evaluate("document.querySelector('#createTicketModal .btn-primary').click()");
			Assert.Contains("Ticket created!", await session.CloseMessageBox());

			// The new ticket is found by its summary, and Single fails if no open ticket carries
			// it or several do. The message typed at creation becomes the ticket's comment, and
			// the second Single checks that it is the only one.
			var open = await StandInServer.Get(Typist, Password, "/ticket/typist/1/open");
			var created = open.EnumerateArray().Single(t => t.GetProperty("summary").GetString() == "Audio skips at the end");
			var comments = await StandInServer.Get(Typist, Password, $"/ticket/{created.GetProperty("id").GetInt32()}/comments/typist/1");
			Assert.Equal("The last seconds are silent.", comments.EnumerateArray().Single().GetProperty("note").GetString());
			Assert.True(await tickets.WaitFor("document.body.innerText.includes('Audio skips at the end')"));
		}

		[Fact]
		public async Task A_viewed_ticket_shows_its_comments_takes_a_new_one_and_closes_and_reopens()
		{
			using var session = new MainFormSession(Typist, Password);
			using var tickets = await session.PageOf<Tickets>();
			Assert.True(await tickets.WaitFor("document.body.innerText.includes('Swap Tuesday shift')"));
			// The first button in the ticket's row opens the view modal.
			await tickets.Evaluate("[...document.querySelectorAll('tr')].find(r => r.textContent.includes('Swap Tuesday shift')).querySelector('button').click()");
			Assert.True(await tickets.WaitFor("document.querySelector('#viewTicketModal').innerText.includes('Ticket Summary: Swap Tuesday shift')"));

			await tickets.Click("Add Comment");
			// An empty textarea is refused with a message box.
			Assert.Contains("Invalid comment", await session.CloseMessageBox());
			await tickets.Set("#viewTicketModal textarea", "Thursday works too.");
			await tickets.Click("Add Comment");
			// The modal's comment table reloads after the add, and the server check confirms that
			// ticket 3 stored the note.
			Assert.True(await tickets.WaitFor("document.querySelector('#viewTicketModal table').innerText.includes('Thursday works too.')"));
			var comments = await StandInServer.Get(Typist, Password, "/ticket/3/comments/typist/1");
			Assert.Contains(comments.EnumerateArray(), c => c.GetProperty("note").GetString() == "Thursday works too.");

			await tickets.Click("Close Ticket");
			Assert.True(await tickets.WaitFor("document.querySelector('#viewTicketModal').innerText.includes('Ticket Status: Closed')"));
			Assert.Equal("Closed", (await ServerTicket(3)).GetProperty("ticketStatus").GetString());
			// Once closed, the row appears in the Recently Closed Tickets card. The script finds
			// that card, then the row, then the button whose text is exactly Re-open, and the
			// modal's status must go back to Open.
			await tickets.Evaluate("[...document.querySelectorAll('.card')].find(c => c.innerText.includes('Recently Closed Tickets')).querySelectorAll('tr').forEach(r => { if (r.textContent.includes('Swap Tuesday shift')) [...r.querySelectorAll('button')].find(b => b.textContent === 'Re-open').click(); })");
			Assert.True(await tickets.WaitFor("document.querySelector('#viewTicketModal').innerText.includes('Ticket Status: Open')"));
			Assert.Equal("Open", (await ServerTicket(3)).GetProperty("ticketStatus").GetString());
		}

		[Fact]
		public async Task Ticket_and_comment_times_show_in_local_time_with_the_offset_in_force_at_their_date()
		{
			using var session = new MainFormSession(Typist, Password);
			using var tickets = await session.PageOf<Tickets>();
			// New York: the ticket's date in April is daylight-saving time (UTC-4), today may not be.
			await tickets.Send("Emulation.setTimezoneOverride", new { timezoneId = "America/New_York" });
			// Refresh reloads the list, so its times are formatted again under the overridden
			// zone.
			await tickets.Click("Refresh");
			// The second argument is the failure message, the page text. 05:00 AM under
			// daylight-saving UTC-4 is 09:00 UTC; today's UTC-5 would print the same instant as
			// 04:00 AM.
			Assert.True(await tickets.WaitFor("[...document.querySelectorAll('tr')].some(r => r.textContent.includes('Swap Tuesday shift') && r.textContent.includes('2025/04/28 05:00:00 AM'))"), await tickets.Text());

			await tickets.Evaluate("[...document.querySelectorAll('tr')].find(r => r.textContent.includes('Swap Tuesday shift')).querySelector('button').click()");
			Assert.True(await tickets.WaitFor("document.querySelector('#viewTicketModal table').innerText.includes('2025/04/28 05:00:00 AM')"));
			// The comments reloaded after a new one keep showing local times.
			await tickets.Set("#viewTicketModal textarea", "Or Friday.");
			await tickets.Click("Add Comment");
			Assert.True(await tickets.WaitFor("document.querySelector('#viewTicketModal table').innerText.includes('Or Friday.')"));
			// The older comment's time must still read in local form after the reload that the new
			// comment triggered.
			Assert.Contains("2025/04/28 05:00:00 AM", await tickets.Evaluate("document.querySelector('#viewTicketModal table').innerText"));
		}

		[Fact]
		public async Task The_star_marks_a_ticket_awaiting_the_typist_as_read()
		{
			using var session = new MainFormSession(Typist, Password);
			using var tickets = await session.PageOf<Tickets>();
			Assert.Equal("Typist", (await ServerTicket(1)).GetProperty("ticketResponsibility").GetString());
			// The star button shows only on a ticket awaiting the typist, so the test waits for it
			// before clicking.
			Assert.True(await tickets.WaitFor("[...document.querySelectorAll('tr')].some(r => r.textContent.includes('Second speaker on BRI-2001') && [...r.querySelectorAll('button')].some(b => b.textContent === '*'))"));
			await tickets.Evaluate("[...[...document.querySelectorAll('tr')].find(r => r.textContent.includes('Second speaker on BRI-2001')).querySelectorAll('button')].find(b => b.textContent === '*').click()");
			// The negated wait passes once no row for this ticket has a star button left.
			Assert.True(await tickets.WaitFor("![...document.querySelectorAll('tr')].some(r => r.textContent.includes('Second speaker on BRI-2001') && [...r.querySelectorAll('button')].some(b => b.textContent === '*'))"));
			// Clicking the star hands responsibility to Staff on the server.
			Assert.Equal("Staff", (await ServerTicket(1)).GetProperty("ticketResponsibility").GetString());
		}
	}
}

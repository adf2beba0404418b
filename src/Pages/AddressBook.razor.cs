/*
 * Blazor component that lists address-book contacts, filters them through a search box, and
 * inserts a double-clicked contact into the word editor as an address block. When parameters are
 * set, it subscribes to the notification service's job-update event and loads contacts straight
 * away. Each update rebuilds the contact list and re-renders. Every render reads the list through
 * the search filter, so typing in or clearing the search refreshes the table without reloading
 * data. Dispose removes the handler registered on the shared service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MouseEventArgs = Microsoft.AspNetCore.Components.Web.MouseEventArgs;
using EvvoTia.Services;
using EvvoTia.ViewModels;
using DevExpress.XtraRichEdit.API.Native;

namespace EvvoTia.Pages
{
    public class AddressBook : ComponentBase, IDisposable
    {

		/// <summary>
		/// The whole list is replaced when a job's contacts are fetched, or cleared and refilled
		/// with sample contacts during typist training. Every string field is expected to be
		/// non-null, because the search calls Contains on each one.
		/// </summary>
		List<AddressBookContactFullViewModel> _addressBookContacts = new List<AddressBookContactFullViewModel>();
		string _search = "";

		[Parameter]
		public NotificationService NotificationService { get; set; }

		/// <summary>
		/// Sequence numbers inside the loop repeat for every row, which is how Blazor diffing
		/// expects repeated content from one source position to be emitted.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "container-fluid");

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "input-group");
			builder.OpenElement(4, "input");
			builder.AddAttribute(5, "type", "text");
			builder.AddAttribute(6, "class", "form-control");
			builder.AddAttribute(7, "placeholder", "Search...");
			builder.AddAttribute(8, "value", BindConverter.FormatValue(_search));
			// The binder writes each keystroke into _search and the component re-renders, so the
			// filter applies on the next GetAddressBookContacts call.
			builder.AddAttribute(9, "oninput", EventCallback.Factory.CreateBinder(this, value => _search = value, _search));
			// Tells the renderer that this handler updates the value attribute, so the input's DOM
			// value stays in step with _search.
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.OpenElement(11, "button");
			builder.AddAttribute(12, "type", "button");
			builder.AddAttribute(13, "class", "btn bg-transparent");
			builder.AddAttribute(14, "style", "margin-left: -40px; z-index: 100;");
			builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearSearch));
			builder.AddMarkupContent(16, "<i class=\"fa fa-times\"></i>");
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(18, "table");
			builder.AddAttribute(19, "class", "table table-bordered table-sm");
			builder.AddMarkupContent(20, "<thead class=\"thead-dark\"><tr><th>Address Book</th></tr></thead>");
			builder.OpenElement(21, "tbody");
			foreach (var contact in GetAddressBookContacts())
			{
				builder.OpenElement(22, "tr");
				builder.OpenElement(23, "td");
				// Each foreach iteration has its own contact variable, so every row's handler
				// inserts the contact shown in that row.
				builder.AddAttribute(24, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddContactToDocument(contact)));
				builder.AddContent(25, contact.FirstName);
				builder.AddContent(26, " ");
				builder.AddContent(27, contact.LastName);
				builder.AddMarkupContent(28, "<br>");
				builder.AddContent(29, contact.Company);
				builder.AddMarkupContent(30, "<br>");
				builder.AddContent(31, contact.Address1);
				builder.AddMarkupContent(32, "<br>");
				builder.AddContent(33, contact.Address2);
				builder.AddMarkupContent(34, "<br>");
				builder.AddContent(35, contact.City);
				builder.AddContent(36, ", ");
				builder.AddContent(37, contact.State);
				builder.AddContent(38, " ");
				builder.AddContent(39, contact.Zip);
				builder.CloseElement();
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.CloseElement();

			builder.CloseElement();
		}

		protected override async Task OnParametersSetAsync()
		{
			NotificationService.OnJobUpdate += OnJobUpdate;
			await OnJobUpdate();
		}

		/// <summary>
		/// With an empty search, all contacts are returned sorted by last name. Otherwise a contact
		/// matches if any field contains the text, ignoring case. For example, "side" matches
		/// Westside and Seaside among the training contacts, giving Ellison then Palmer.
		/// </summary>
		List<AddressBookContactFullViewModel> GetAddressBookContacts()
		{
			if (string.IsNullOrEmpty(_search))
				return _addressBookContacts.OrderBy(x => x.LastName).ToList();

			return _addressBookContacts.Where(x =>
					x.FirstName.Contains(_search, StringComparison.OrdinalIgnoreCase) ||
					x.LastName.Contains(_search, StringComparison.OrdinalIgnoreCase) ||
					x.Company.Contains(_search, StringComparison.OrdinalIgnoreCase) ||
					x.Address1.Contains(_search, StringComparison.OrdinalIgnoreCase) ||
					x.Address2.Contains(_search, StringComparison.OrdinalIgnoreCase) ||
					x.City.Contains(_search, StringComparison.OrdinalIgnoreCase) ||
					x.State.Contains(_search, StringComparison.OrdinalIgnoreCase) ||
					x.Zip.Contains(_search, StringComparison.OrdinalIgnoreCase) ||
					(x.FullName != null && x.FullName.Contains(_search, StringComparison.OrdinalIgnoreCase)))
					.OrderBy(x => x.LastName).ToList();
		}


		/// <summary>
		/// The training branch runs first. If a real job is also present, its fetched contacts
		/// replace the sample list, because the second branch assigns a new list.
		/// </summary>
		private async Task OnJobUpdate()
		{
			// Insert some dummy job data
			if (NotificationService.MainForm.TypistTrainingJob != null)
			{
				_addressBookContacts.Clear();
				_addressBookContacts.Add(new AddressBookContactFullViewModel
				{
					FirstName = "Mark", LastName = "Ellison", Company = "Telephony Solutions", Address1 = "P.O. Box 900",
					Address2 = "", City = "Westside", State = "MT", Zip = "59847"
				});
				_addressBookContacts.Add(new AddressBookContactFullViewModel
				{
					FirstName = "Ruth", LastName = "Palmer", Company = "Keyline Typing Services",
					Address1 = "125 Longbeach Court", Address2 = "Suite 4", City = "Seaside", State = "CA", Zip = "59901"
				});
				_addressBookContacts.Add(new AddressBookContactFullViewModel
				{
					FirstName = "Sam", LastName = "Turner", Company = "Footballs and Basketballs, Inc",
					Address1 = "1956 Pigskin Way", Address2 = "", City = "Stichtville", State = "TX", Zip = "76509"
				});
			}

			if (NotificationService.MainForm.Job != null)
			{
				_addressBookContacts = await NotificationService.ApiService.GetJobAddressBookContacts();

				// Make sure the contact values aren't null
				foreach (var contact in _addressBookContacts)
				{
					// Nulls become empty strings so that the Contains calls in the search never
					// meet null. FullName is rebuilt from the trimmed names, so " Ann " and "Lee"
					// give "Ann Lee".
					contact.FirstName = contact.FirstName ?? "";
					contact.LastName = contact.LastName ?? "";
					contact.Company = contact.Company ?? "";
					contact.Address1 = contact.Address1 ?? "";
					contact.Address2 = contact.Address2 ?? "";
					contact.City = contact.City ?? "";
					contact.State = contact.State ?? "";
					contact.Zip = contact.Zip ?? "";
					contact.FullName = $"{contact.FirstName.Trim()} {contact.LastName.Trim()}";
				}

			}

			// Re-renders after the list changes, since a call arriving from the service event does
			// not trigger rendering on its own.
			StateHasChanged();
		}

		/// <summary>
		/// The text has five newline-separated lines. For example, Ruth Palmer gives her name,
		/// Keyline Typing Services, 125 Longbeach Court, Suite 4 and "Seaside, CA 59901". An empty
		/// Address2 still leaves a blank line.
		/// </summary>
		private void AddContactToDocument(AddressBookContactFullViewModel contact)
		{
			// Get the contact text block

			var contactText = $"{contact.FirstName} {contact.LastName}\n{contact.Company}\n{contact.Address1}\n{contact.Address2}\n{contact.City}, {contact.State} {contact.Zip}";
			
			// BeginUpdate and EndUpdate bracket the insertion at the caret so the editor applies
			// it as one update. Select then returns focus to the editor before the word tab is
			// shown.
			NotificationService.WordRichEditControl.Document.BeginUpdate();
			NotificationService.WordRichEditControl.Document.InsertText(NotificationService.WordRichEditControl.Document.CaretPosition, contactText);
			NotificationService.WordRichEditControl.Document.EndUpdate();
			NotificationService.WordRichEditControl.Select();

			NotificationService.MainForm.SetSelectedTabToWordPage();
		}

		/// <summary>
		/// Runs through an EventCallback, so the component re-renders afterwards and the full
		/// sorted list reappears.
		/// </summary>
		private void ClearSearch()
		{
			_search = "";
		}

        /// <summary>
        /// Removes the handler from the shared service so it stops calling into this disposed
        /// component.
        /// </summary>
        void IDisposable.Dispose()
        {
			NotificationService.OnJobUpdate -= OnJobUpdate;
        }
    }
}

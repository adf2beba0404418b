/*
 * Blazor admin page that lists active jobs in a sortable QuickGrid, filters them through a search
 * box, and lets the user assign a job. Jobs are fetched when parameters are set, but only for
 * admin typists, and again on Refresh. The search text filters the cached list on each render
 * without fetching again. Assigning a job calls the API, reloads the currently assigned job,
 * stores it on the main form and fires the service's LoadJob callback, with a spinner shown
 * meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.QuickGrid;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MouseEventArgs = Microsoft.AspNetCore.Components.Web.MouseEventArgs;
using EvvoTia.Models;
using EvvoTia.Services;
using EvvoTia.ViewModels;

namespace EvvoTia.Pages
{
    public class Admin : ComponentBase
    {
		/// <summary>
		/// Drives the spinner at the top of the page while AssignJob awaits the API.
		/// </summary>
		bool _showLoading = false;

		/// <summary>
		/// Cached list of active jobs. It stays empty for non-admin typists, because
		/// OnParametersSetAsync only fetches for admins.
		/// </summary>
		List<JobFullViewModel> _jobs = new();
		string _search = "";

		[Parameter]
		public NotificationService NotificationService { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "container-fluid");

			if (_showLoading)
				builder.AddMarkupContent(2, "<div class=\"d-flex justify-content-center mb-3\"><div class=\"spinner-border text-success\"></div></div>");

			builder.OpenElement(3, "button");
			builder.AddAttribute(4, "type", "button");
			builder.AddAttribute(5, "class", "btn btn-primary");
			builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnRefreshButtonClicked));
			builder.AddContent(7, "Refresh");
			builder.CloseElement();

			builder.OpenElement(9, "div");
			builder.AddAttribute(10, "class", "input-group mt-2");
			builder.OpenElement(11, "input");
			builder.AddAttribute(12, "type", "text");
			builder.AddAttribute(13, "class", "form-control");
			builder.AddAttribute(14, "placeholder", "Search...");
			builder.AddAttribute(15, "value", BindConverter.FormatValue(_search));
			builder.AddAttribute(16, "oninput", EventCallback.Factory.CreateBinder(this, value => _search = value, _search));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.OpenElement(18, "button");
			builder.AddAttribute(19, "type", "button");
			builder.AddAttribute(20, "class", "btn bg-transparent");
			builder.AddAttribute(21, "style", "margin-left: -40px; z-index: 100;");
			builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearSearch));
			builder.AddMarkupContent(23, "<i class=\"fa fa-times\"></i>");
			builder.CloseElement();
			builder.CloseElement();

			// Items receives a fresh IQueryable from GetJobs on each render, so the grid reflects
			// the current search text. QuickGrid sorts that queryable by the clicked column.
			builder.OpenComponent<QuickGrid<JobFullViewModel>>(25);
			builder.AddComponentParameter(26, "Items", GetJobs());
			builder.AddComponentParameter(27, "Class", "table table-bordered table-sm");
			builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(grid =>
			{
				grid.OpenComponent<PropertyColumn<JobFullViewModel, string>>(29);
				grid.AddComponentParameter(30, "Property", (Expression<Func<JobFullViewModel, string>>)(p => p.JobIdentifier));
				grid.AddComponentParameter(31, "Sortable", true);
				grid.AddComponentParameter(32, "Title", "Filename");
				grid.CloseComponent();

				grid.OpenComponent<PropertyColumn<JobFullViewModel, string>>(34);
				grid.AddComponentParameter(35, "Property", (Expression<Func<JobFullViewModel, string>>)(p => GetAccountName(p)));
				grid.AddComponentParameter(36, "Sortable", true);
				grid.AddComponentParameter(37, "Title", "Account");
				grid.CloseComponent();

				grid.OpenComponent<PropertyColumn<JobFullViewModel, string>>(39);
				// Sorting uses the computed string, so Job Length sorts as text: "10 p" comes
				// before "9 p".
				grid.AddComponentParameter(40, "Property", (Expression<Func<JobFullViewModel, string>>)(p => GetJobLength(p)));
				grid.AddComponentParameter(41, "Sortable", true);
				grid.AddComponentParameter(42, "Title", "Job Length");
				grid.CloseComponent();

				// Created Date is the default sort, ascending, so the oldest job is listed first.
				// "G" formats it as a general date with long time.
				grid.OpenComponent<PropertyColumn<JobFullViewModel, DateTime>>(44);
				grid.AddComponentParameter(45, "Property", (Expression<Func<JobFullViewModel, DateTime>>)(p => p.CreatedDateTime));
				grid.AddComponentParameter(46, "Sortable", true);
				grid.AddComponentParameter(47, "Title", "Created Date");
				grid.AddComponentParameter(48, "Format", "G");
				grid.AddComponentParameter(49, "InitialSortDirection", SortDirection.Ascending);
				grid.AddComponentParameter(50, "IsDefaultSortColumn", true);
				grid.CloseComponent();

				grid.OpenComponent<PropertyColumn<JobFullViewModel, JobStatus>>(51);
				grid.AddComponentParameter(52, "Property", (Expression<Func<JobFullViewModel, JobStatus>>)(p => p.JobStatus));
				grid.AddComponentParameter(53, "Sortable", true);
				grid.AddComponentParameter(54, "Title", "Status");
				grid.CloseComponent();

				grid.OpenComponent<PropertyColumn<JobFullViewModel, string>>(56);
				grid.AddComponentParameter(57, "Property", (Expression<Func<JobFullViewModel, string>>)(p => p.AssignedTypistName));
				grid.AddComponentParameter(58, "Sortable", true);
				grid.AddComponentParameter(59, "Title", "Assigned Typist");
				grid.CloseComponent();

				grid.OpenComponent<TemplateColumn<JobFullViewModel>>(61);
				// The template receives each row's job as context, so the button assigns that
				// row's Id.
				grid.AddComponentParameter(62, "ChildContent", (RenderFragment<JobFullViewModel>)(context => row =>
				{
					row.OpenElement(63, "button");
					row.AddAttribute(64, "type", "button");
					row.AddAttribute(65, "class", "btn btn-primary");
					row.AddAttribute(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AssignJob(context.Id)));
					row.AddContent(67, "Assign");
					row.CloseElement();
				}));
				grid.CloseComponent();
			}));
			builder.CloseComponent();

			builder.CloseElement();
		}

		protected override async Task OnParametersSetAsync()
		{
			if (NotificationService.MainForm.Typist.IsAdmin)
				_jobs = await NotificationService.ApiService.GetActiveJobs();
		}

		/// <summary>
		/// Without search text the cached list is returned as is. Otherwise a job matches on its
		/// identifier or on the customer's first or last name, ignoring case. JobIdentifier and
		/// Customer.User are used directly, while the names are checked for null first.
		/// </summary>
		private IQueryable<JobFullViewModel> GetJobs()
		{
			if (string.IsNullOrEmpty(_search))
			{
				return _jobs.AsQueryable();
			}
			else
			{
				return _jobs.Where(x =>
					x.JobIdentifier.Contains(_search, StringComparison.OrdinalIgnoreCase) ||
					(x.Customer.User.FirstName != null && x.Customer.User.FirstName.Contains(_search, StringComparison.OrdinalIgnoreCase)) ||
					(x.Customer.User.LastName != null && x.Customer.User.LastName.Contains(_search, StringComparison.OrdinalIgnoreCase))).AsQueryable();
			}
		}

		/// <summary>
		/// After the fetch completes, the EventCallback re-renders the grid with the new list, and
		/// the search text is kept.
		/// </summary>
		private async Task OnRefreshButtonClicked()
		{
			_jobs = await NotificationService.ApiService.GetActiveJobs();
		}

		/// <summary>
		/// StateHasChanged runs before the first await so the spinner appears while the request is
		/// in flight. The early returns only clear the flag. The re-render that follows the
		/// completed click handler then removes the spinner.
		/// </summary>
		private async Task AssignJob(int jobId)
		{
			_showLoading = true;
			StateHasChanged();

			// Assign the job to this typist
			var serviceResponse = await NotificationService.ApiService.AssignJobToTypist(jobId);

			// A Result of 0 is treated as a failed assignment, and the API's message is shown in a
			// Windows Forms message box.
			if (serviceResponse.Result == 0)
			{
				MessageBox.Show(serviceResponse.Message);
				_showLoading = false;
				return;
			}

			// Reload the job
			var job = await NotificationService.ApiService.GetCurrentlyAssignedJob();
			if (job == null)
			{
				MessageBox.Show("Could not find currently assigned job");
				_showLoading = false;
				return;
			}

			_showLoading = false;

			// The job is stored on the main form before the LoadJob callback runs. The callback is
			// skipped when no handler is set.
			NotificationService.MainForm.Job = job;
			NotificationService.LoadJob?.Invoke();
		}

		private string GetAccountName(JobFullViewModel job)
		{
			return $"{job.Customer.User.FirstName} {job.Customer.User.LastName}";
		}

		/// <summary>
		/// A positive page count takes precedence; otherwise seconds are shown. 3 pages give "3 p",
		/// while 0 pages and 95 seconds give "95 secs".
		/// </summary>
		private string GetJobLength(JobFullViewModel job)
		{
			if (job.JobLengthInPages > 0)
				return $"{job.JobLengthInPages} p";
			else
				return $"{job.JobLengthInSecs} secs";
		}

		/// <summary>
		/// Runs through an EventCallback, so the grid re-renders with the unfiltered list.
		/// </summary>
		private void ClearSearch()
		{
			_search = "";
		}
	}
}

/*
 * Code-behind for a Blazor help desk page that lists open and closed tickets. It also creates
 * tickets, adds comments, changes ticket status and clears ticket responsibility, and reloads when
 * a heartbeat reports a pending ticket response. All data comes through
 * NotificationService.ApiService, and each fetched timestamp is overwritten in place with local
 * time from TimezoneService before display. OnParametersSetAsync subscribes to the heartbeat event
 * and loads categories and tickets, and Dispose unsubscribes. Each action that changes data shows
 * a message box when the response Result is 0, then reloads what it changed.
 */
using Microsoft.AspNetCore.Components;
using EvvoTia.Models;
using EvvoTia.Services;
using EvvoTia.ViewModels;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.AspNetCore.Components.QuickGrid;

namespace EvvoTia.Pages;

public partial class Tickets : IDisposable
{
  private List<TicketFullViewModel> _openTickets = new();
  private List<TicketFullViewModel> _closedTickets = new();
  /// <summary>
  /// The open tickets grid pages ten rows at a time.
  /// </summary>
  private PaginationState _openTicketsPagination = new PaginationState { ItemsPerPage = 10 };
  /// <summary>
  /// Default grid order: job identifier, then training job name for rows that tie.
  /// </summary>
  private GridSort<TicketFullViewModel> sortByJobIdentifier = GridSort<TicketFullViewModel>
    .ByAscending(p => p.JobIdentifier)
    .ThenAscending(p => p.TrainingJobName);

  private List<TicketCategoryFullViewModel> _ticketCategories = new();
  private TicketCreateViewModel _newTicket = new();
  private List<JobFullViewModel> _jobs = new();
  private TicketFullViewModel _selectedTicket = new();
  private List<TypistScheduleShiftClaimChangeFullViewModel> _scheduleShiftClaimChanges = new();
  private List<TicketCommentFullViewModel> _ticketComments = new();
  private string? _ticketComment;
  /// <summary>
  /// Set while a comment request is in flight so a second click returns early instead of posting
  /// the same text twice.
  /// </summary>
  private bool _addingTicketComment = false;
  private const string TICKET_CREATED_MESSAGE = "Ticket created! You should receive a response within a few minutes during Help Desk hours.After hours, please follow after hours procedures in the OLH Manual.";

  [Parameter]
  public NotificationService NotificationService { get; set; }
  [Inject]
  private TimezoneService TimezoneService { get; set; }

  protected override async Task OnParametersSetAsync()
  {
    // OnParametersSetAsync can run many times, so removing the handler first keeps a single
    // subscription; otherwise every parameter set would add one more reload per heartbeat.
    NotificationService.OnHeartBeatUpdated -= OnHeartBeatUpdated;
    NotificationService.OnHeartBeatUpdated += OnHeartBeatUpdated;
    _ticketCategories = await NotificationService.ApiService.GetAllTicketCategories();
    await ReloadTickets();
  }

  /// <summary>
  /// The event arrives outside Blazor's own event handling, so StateHasChanged is needed to
  /// re-render after the reload.
  /// </summary>
  private async void OnHeartBeatUpdated()
  {
    if (NotificationService.MainForm.LastHeartbeatResponse.TicketPendingResponse)
    {
      await ReloadTickets();
      StateHasChanged();
    }
  }

  private async Task ReloadTickets()
  {
    _openTickets = await NotificationService.ApiService.GetOpenTickets();
    foreach (var ticket in _openTickets)
    {
      // Overwrites the fetched UTC-style values with local time; UpdatedDateTime is converted only
      // when present.
      ticket.CreatedDateTime = await TimezoneService.GetLocalDateTime(ticket.CreatedDateTime);
      if (ticket.UpdatedDateTime.HasValue)
      {
        ticket.UpdatedDateTime = await TimezoneService.GetLocalDateTime(ticket.UpdatedDateTime.Value);
      }
    }

    _closedTickets = await NotificationService.ApiService.GetClosedTickets();
    foreach (var ticket in _closedTickets)
    {
      ticket.CreatedDateTime = await TimezoneService.GetLocalDateTime(ticket.CreatedDateTime);
      if (ticket.UpdatedDateTime.HasValue)
      {
        ticket.UpdatedDateTime = await TimezoneService.GetLocalDateTime(ticket.UpdatedDateTime.Value);
      }
    }
  }

  private string GetTicketLastupdatedBy(TicketFullViewModel ticket)
  {
    if (!ticket.LastUpdatedByManageUser)
    {
      return ticket.LastUpdatedByUserName;
    }

    // Marks updates by a managing user; a user name "x" becomes "(EvlaLin) x".
    return "(EvlaLin) " + ticket.LastUpdatedByUserName;
  }

  private async Task CreateTicketButtonClicked()
  {
    _jobs = await NotificationService.ApiService.GetRecentJobs();
    _newTicket = new();

    // Category 2 is preselected when a job is open, otherwise category 1. If both Job and
    // TypistTrainingJob are set, the training job's Id wins because it is assigned last.
    if (NotificationService.MainForm.Job != null || NotificationService.MainForm.TypistTrainingJob != null)
    {
      _newTicket.TicketCategoryId = 2;
      if (NotificationService.MainForm.Job != null)
      {
        _newTicket.JobId = NotificationService.MainForm.Job.Id;
      }

      if (NotificationService.MainForm.TypistTrainingJob != null)
      {
        _newTicket.JobId = NotificationService.MainForm.TypistTrainingJob.Id;
      }
    }
    else
    {
      _newTicket.TicketCategoryId = 1;
    }
  }

  private async Task CreateTicket()
  {
    // IsNullOrEmpty lets whitespace-only text through; only empty or null input is rejected.
    if (string.IsNullOrEmpty(_newTicket.Summary))
    {
      MessageBox.Show("Please enter a valid subject line");
      return;
    }

    if (string.IsNullOrEmpty(_newTicket.Description))
    {
      MessageBox.Show("Please enter a message");
      return;
    }

    var serviceResponse = await NotificationService.ApiService.CreateTicket(_newTicket);
    // A Result of 0 is treated as failure; _newTicket is not reset, so the entered text stays for
    // a retry.
    if (serviceResponse.Result == 0)
    {
      MessageBox.Show(serviceResponse.Message);
      return;
    }

    await ReloadTickets();
    _newTicket = new();
    MessageBox.Show(TICKET_CREATED_MESSAGE);
  }

  private async Task ClearTicketResponsibility(int ticketId)
  {
    var serviceResponse = await NotificationService.ApiService.ClearTicketResponsibility(ticketId);
    if (serviceResponse.Result == 0)
    {
      MessageBox.Show(serviceResponse.Message);
    }

    // Reloads even after a failed request so the lists reflect the server's current state.
    await ReloadTickets();
  }

  private async Task SetSelectedTicket(TicketFullViewModel ticket)
  {
    _selectedTicket = ticket;
    await LoadTicketComments(ticket.Id);

    // Shift claim changes are fetched only for schedule change tickets, with start and end
    // converted to local time.
    if (ticket.TicketCannedResponseType == CannedResponseType.ScheduleChangeTicket)
    {
      _scheduleShiftClaimChanges = await NotificationService.ApiService.GetTypistScheduleShiftClaimChanges(ticket.Id);
      foreach (var claimChange in _scheduleShiftClaimChanges)
      {
        claimChange.ShiftStartDateTime = await TimezoneService.GetLocalDateTime(claimChange.ShiftStartDateTime);
        claimChange.ShiftEndDateTime = await TimezoneService.GetLocalDateTime(claimChange.ShiftEndDateTime);
      }
    }
  }

  private async Task LoadTicketComments(int ticketId)
  {
    _ticketComments = await NotificationService.ApiService.GetTicketComments(ticketId);
    foreach (var comment in _ticketComments)
    {
      comment.CreatedDateTime = await TimezoneService.GetLocalDateTime(comment.CreatedDateTime);
    }
  }

  private async Task UpdateTicketStatus(int ticketId, TicketStatus ticketStatus)
  {
    var serviceResponse = await NotificationService.ApiService.UpdateTicketStatus(ticketId, ticketStatus);
    if (serviceResponse.Result == 0)
    {
      MessageBox.Show(serviceResponse.Message);
    }

    await ReloadTickets();
    // The reload replaces the ticket objects, so the selection is looked up again by Id to show
    // the new status; if neither list contains it, the old object stays selected.
    if (_openTickets.Any(x => x.Id == ticketId))
    {
      _selectedTicket = _openTickets.First(x => x.Id == ticketId);
    }
    else if (_closedTickets.Any(x => x.Id == ticketId))
    {
      _selectedTicket = _closedTickets.First(x => x.Id == ticketId);
    }
  }

  private async Task AddCommentToTicket(int ticketId)
  {
    if (_addingTicketComment)
    {
      return;
    }

    if (string.IsNullOrEmpty(_ticketComment))
    {
      MessageBox.Show("Invalid comment");
      return;
    }

    _addingTicketComment = true;
    var serviceResponse = await NotificationService.ApiService.AddCommentToTicket(ticketId, _ticketComment);
    if (serviceResponse.Result == 0)
    {
      MessageBox.Show(serviceResponse.Message);
    }

    // Comments reload and the input clears whether or not the post succeeded.
    await LoadTicketComments(ticketId);
    _ticketComment = "";
    _addingTicketComment = false;
  }

  void IDisposable.Dispose()
  {
    NotificationService.OnHeartBeatUpdated -= OnHeartBeatUpdated;
  }
}

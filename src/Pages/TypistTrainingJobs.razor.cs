/*
 * Shows admins the trainees who are on training jobs, with each trainee's training jobs, and lets
 * them filter trainees by search text and claim or release a trainee's training jobs.
 * LoadTrainingJobs rebuilds the two shared lists, _trainees and _trainingJobs, and runs its
 * timestamps through TimezoneService. It is called when parameters are set (for admins only), on
 * refresh, after a claim or release, and whenever NotificationService raises OnTrainingJobUpdated.
 * That subscription is added in OnInitialized and removed in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using EvvoTia.Services;
using EvvoTia.ViewModels;

namespace EvvoTia.Pages;

public partial class TypistTrainingJobs : IDisposable
{
    [Parameter] public NotificationService NotificationService { get; set; } = null!;
    [Inject] private TimezoneService TimezoneService { get; set; } = null!;

    private string _search = "";
    private List<TypistFullViewModel> _trainees = [];
    private List<TypistTrainingJobFullViewModel> _trainingJobs = [];

    protected override async Task OnParametersSetAsync()
    {
        // Only an admin typist triggers a load; for anyone else the lists keep their current
        // contents, which are empty at first.
        if (NotificationService.MainForm.Typist!.IsAdmin)
        {
            await LoadTrainingJobs();
        }
    }

    protected override void OnInitialized()
    {
        NotificationService.OnTrainingJobUpdated += OnTrainingJobUpdated;
    }

    private async Task LoadTrainingJobs()
    {
        _trainees = await NotificationService.ApiService.GetTrainees(TraineeType.OnTrainingJobs);
        // With no trainees it returns before fetching jobs, so _trainingJobs keeps whatever the
        // previous load left there.
        if (!_trainees.Any())
        {
            return;
        }

        // Newest approval first; trainees with a null approval date sort last, because null counts
        // as smallest in a descending order.
        _trainees = _trainees.OrderByDescending(x => x.TypistData!.WorkHistoryApprovedDate).ToList();

        List<int> traineeIds = _trainees.Select(x => x.Id).ToList();

        // The job fetch is limited to the IDs of the trainees just loaded.
        _trainingJobs = await NotificationService.ApiService.GetTypistTrainingJobs(traineeIds);

        foreach (TypistTrainingJobFullViewModel trainingJob in _trainingJobs)
        {
            if (trainingJob.TypedDateTime != null)
            {
                // The value is replaced in place on the view model, so the page shows the
                // converted time.
                trainingJob.TypedDateTime = await TimezoneService.GetLocalDateTime(trainingJob.TypedDateTime.Value);
            }
        }

        foreach (TypistFullViewModel trainee in _trainees)
        {
            if (trainee.TypistData!.WorkHistoryApprovedDate != null)
            {
                trainee.TypistData.WorkHistoryApprovedDate =
                    await TimezoneService.GetLocalDateTime(trainee.TypistData.WorkHistoryApprovedDate.Value);
            }

            // DateTime.MinValue stands for "no heartbeat" and is left unconverted.
            if (trainee.LastHeartBeatDateTime > DateTime.MinValue)
            {
                trainee.LastHeartBeatDateTime = await TimezoneService.GetLocalDateTime(trainee.LastHeartBeatDateTime);
            }

            trainee.CreatedDateTime = await TimezoneService.GetLocalDateTime(trainee.CreatedDateTime);
        }
    }

    private IQueryable<TypistFullViewModel> GetTrainees()
    {
        // Matches the search text as a case-insensitive substring of email, first name or last
        // name; && binds tighter than ||, so a null name is skipped rather than dereferenced (for
        // example, "ann" matches "Joanne").
        return string.IsNullOrEmpty(_search) ? _trainees.AsQueryable() : 
            _trainees.Where(x => x.User.EmailAddress.Contains(_search, StringComparison.OrdinalIgnoreCase)
                                 || x.User.FirstName != null &&
                                 x.User.FirstName.Contains(_search, StringComparison.OrdinalIgnoreCase)
                                 || x.User.LastName != null &&
                                 x.User.LastName.Contains(_search, StringComparison.OrdinalIgnoreCase))
                .AsQueryable();
    }

    private async Task OnRefreshButtonClicked()
    {
        await LoadTrainingJobs();
    }

    private async Task ClaimTrainingJobs(int typistId)
    {
        await NotificationService.ApiService.ClaimTrainingJobs(typistId);
        // Reloading after the call makes the list show the claim state as returned by the API.
        await LoadTrainingJobs();
    }
    
    private async Task ReleaseTrainingJobsClaim(int typistId)
    {
        await NotificationService.ApiService.ReleaseTrainingJobsClaim(typistId);
        await LoadTrainingJobs();
    }

    public async Task SetSelectedTrainingJob(TypistFullViewModel trainee, TypistTrainingJobFullViewModel trainingJob)
    {
        await NotificationService.MainForm.SetSelectedTrainingJob(trainee, trainingJob);
    }
    
    /// <summary>
    /// async void matches the event's delegate shape; InvokeAsync runs StateHasChanged on the
    /// component's dispatcher, because the event can arrive outside the render context.
    /// </summary>
    private async void OnTrainingJobUpdated()
    {
        await LoadTrainingJobs();
        await InvokeAsync(StateHasChanged);
    }
    
    void IDisposable.Dispose()
    {
        // Without this, the service would keep a reference to the disposed page and keep reloading
        // it.
        NotificationService.OnTrainingJobUpdated -= OnTrainingJobUpdated;
    }
}

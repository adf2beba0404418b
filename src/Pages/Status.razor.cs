/*
 * Renders a typist's work-status panel as a Blazor component inside a WinForms main form that it
 * reaches through NotificationService. The status buttons write CurrentTypistStatus and call the
 * API. "At Work" either loads a job that is already assigned or starts a background loop that asks
 * for a job every 15 seconds until one is offered, the typist is found locked out, or the search
 * is cancelled. An offered job starts a one-second timer counting down from 60; Accept loads the
 * job, while Cancel or reaching zero returns it to the queue. LoadJob rebuilds the editor, audio
 * maps, transcript, rating form and PDF from saved local metadata or from the server, then calls
 * SetupJob.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MouseEventArgs = Microsoft.AspNetCore.Components.Web.MouseEventArgs;
using EvvoTia.Models;
using EvvoTia.Services;
using EvvoTia.ViewModels;
using DevExpress.XtraRichEdit;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

namespace EvvoTia.Pages
{
    /// <summary>
    /// Builds its render tree by hand instead of from markup. Private flags decide what is shown,
    /// and ResetStatuses puts them back to their starting values whenever the service reports that
    /// the job was cleared or requeued.
    /// </summary>
    public class Status : ComponentBase, IDisposable
    {
        /// <summary>
        /// Every member reads this service and its MainForm without a null check, so it must be set
        /// before OnInitialized runs.
        /// </summary>
        [Parameter]
        public NotificationService NotificationService { get; set; }

        /// <summary>
        /// The flags from here down are read only by BuildRenderTree, so a change shows only after
        /// StateHasChanged, or InvokeAsync(StateHasChanged) when called from a background thread.
        /// </summary>
        private bool _showLoading;
        private bool _showButtons = true;
        private bool _searchingForJob;
        private string _message;
        private bool _jobFound;
        /// <summary>
        /// Ticks once per second while a job offer is open. It is created in OnInitialized, started
        /// in RequestJob and stopped by ResetStatuses.
        /// </summary>
        private System.Timers.Timer _timer;
        /// <summary>
        /// Seconds left to accept an offered job. RequestJob sets it to 60 and TimerTick counts it
        /// down.
        /// </summary>
        private int _counter = 0;
        /// <summary>
        /// Makes the no-job sound play at most once per search. SearchForJob clears it each time a
        /// search starts.
        /// </summary>
        private bool _hasPlayedNoJobSound;

        /// <summary>
        /// One client per component instance fetches the audio map, transcript, rating form, job
        /// document and PDF bytes. Dispose releases it.
        /// </summary>
        HttpClient _httpClient = new HttpClient();
        /// <summary>
        /// Holds the last chatbot window so that a new click can close it before opening another.
        /// </summary>
        private ChatbotForm _chatbotForm;

        /// <summary>
        /// Each sequence number is a fixed constant tied to its place in the code, so the renderer
        /// can match elements from one render to the next. Every OpenElement is matched by a
        /// CloseElement, and the outer div closes at the end.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid mt-3");

            // Spinner shown while LoadJob or the Not At Work / On Break handler is running.
            if (_showLoading)
            {
                builder.AddMarkupContent(2, "<div class=\"d-flex justify-content-center mb-3\"><div class=\"spinner-border text-success\"></div></div>");
            }

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex justify-content-center mt-2");
            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "type", "button");
            builder.AddAttribute(7, "class", "btn btn-success");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenChatbotForm));
            builder.AddMarkupContent(9, "<i class=\"fa-solid fa-robot\"></i>\r\n            Ask EvlaLin Chatbot\r\n        ");
            builder.CloseElement();
            builder.CloseElement();

            if (!string.IsNullOrEmpty(_message))
            {
                builder.OpenElement(10, "h1");
                builder.AddAttribute(11, "class", "text-center");
                builder.AddContent(12, _message);
                builder.CloseElement();
            }

            // The heading comes from the main form's status. Any value other than these three
            // shows no status heading.
            if (NotificationService.MainForm.CurrentTypistStatus == TypistEventType.AtWork)
            {
                builder.AddMarkupContent(13, "<h1 class=\"text-center\">You are <span class=\"text-primary\">At Work</span></h1>");
            }
            else if (NotificationService.MainForm.CurrentTypistStatus == TypistEventType.NotAtWork)
            {
                builder.AddMarkupContent(14, "<h1 class=\"text-center\">You are <span class=\"text-danger\">Not At Work</span></h1>");
            }
            else if (NotificationService.MainForm.CurrentTypistStatus == TypistEventType.OnBreak)
            {
                builder.AddMarkupContent(15, "<h1 class=\"text-center\">You are <span class=\"text-warning\">On Break</span></h1>");
            }

            // Hidden while the At Work flow starts and while a job loads, so that a second status
            // click can't overlap a running one.
            if (_showButtons)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "d-flex justify-content-center mt-5");
                builder.OpenElement(18, "button");
                builder.AddAttribute(19, "type", "button");
                builder.AddAttribute(20, "class", "btn btn-primary");
                builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAtWorkButtonClicked));
                builder.AddContent(22, "At Work");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(23, "\r\n        ");

                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "d-flex justify-content-center mt-2");
                builder.OpenElement(26, "button");
                builder.AddAttribute(27, "type", "button");
                builder.AddAttribute(28, "class", "btn btn-outline-danger");
                // Not At Work and On Break share one handler and differ only in the status they
                // pass in.
                builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs args) => OnNotAtWorkButtonClicked(TypistEventType.NotAtWork)));
                builder.AddContent(30, "Not At Work");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(31, "\r\n        ");

                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "d-flex justify-content-center mt-2");
                builder.OpenElement(34, "button");
                builder.AddAttribute(35, "type", "button");
                builder.AddAttribute(36, "class", "btn btn-outline-warning");
                builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs args) => OnNotAtWorkButtonClicked(TypistEventType.OnBreak)));
                builder.AddContent(38, "On Break");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(39, "\r\n        ");

                builder.OpenElement(40, "div");
                builder.AddAttribute(41, "class", "d-flex justify-content-center mt-2");
                builder.OpenElement(42, "button");
                builder.AddAttribute(43, "type", "button");
                builder.AddAttribute(44, "class", "btn btn-secondary");
                builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnLogout));
                builder.AddContent(46, "Logout");
                builder.CloseElement();
                builder.CloseElement();
            }

            // Shown while the SearchForJob loop is active. Cancel ends the loop through
            // StopJobSearch.
            if (_searchingForJob)
            {
                builder.AddMarkupContent(47, "<div class=\"d-flex justify-content-center mb-3\"><div class=\"spinner-border text-success\"></div></div>\r\n        ");
                builder.OpenElement(48, "div");
                builder.AddAttribute(49, "class", "d-flex justify-content-center mb-3");
                builder.OpenElement(50, "button");
                builder.AddAttribute(51, "type", "button");
                builder.AddAttribute(52, "class", "btn btn-outline-danger");
                builder.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, StopJobSearch));
                builder.AddContent(54, "Cancel Search");
                builder.CloseElement();
                builder.CloseElement();
            }

            // Shown only while a job offer counts down. Both buttons end the offer.
            if (_jobFound)
            {
                builder.OpenElement(55, "div");
                builder.AddAttribute(56, "class", "d-flex justify-content-center mb-3");
                builder.OpenElement(57, "button");
                builder.AddAttribute(58, "type", "button");
                builder.AddAttribute(59, "class", "btn btn-outline-danger");
                builder.AddAttribute(60, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RejectJob));
                builder.AddContent(61, "Cancel");
                builder.CloseElement();
                builder.AddMarkupContent(62, "\r\n            ");
                builder.OpenElement(63, "button");
                builder.AddAttribute(64, "type", "button");
                builder.AddAttribute(65, "class", "btn btn-primary ml-2");
                builder.AddAttribute(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AcceptJob));
                builder.AddContent(67, "Accept");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The timer is created here but not started. Its Elapsed event runs on a thread-pool
        /// thread, which is why TimerTick renders through InvokeAsync. The LoadJob subscription
        /// lets the service start a job load from outside this component. Dispose removes both
        /// subscriptions.
        /// </summary>
        protected override void OnInitialized()
        {
            _timer = new System.Timers.Timer(1000);
            _timer.Elapsed += TimerTick;

            NotificationService.LoadJob += LoadJob;
        }

        /// <summary>
        /// Each handler is removed before it is added, so repeated parameter sets never stack
        /// duplicate subscriptions; removing a handler that isn't subscribed does nothing. The
        /// direct call to OnJobUpdate then brings the view in line with the current job.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            NotificationService.OnJobUpdate -= OnJobUpdate;
            NotificationService.OnJobUpdate += OnJobUpdate;
            NotificationService.OnHeartBeatUpdated -= OnHeartBeatUpdated;
            NotificationService.OnHeartBeatUpdated += OnHeartBeatUpdated;

            await OnJobUpdate();

        }

        /// <summary>
        /// Runs after each heartbeat. When the server reports that the current job went back to the
        /// queue, any open offer or search state is cleared.
        /// </summary>
        private void OnHeartBeatUpdated()
        {
            if (NotificationService.MainForm.LastHeartbeatResponse.CurrentJobHasBeenRequeued)
            {
                ResetStatuses();
                StateHasChanged();
            }
        }

        /// <summary>
        /// A missing job means there is nothing to offer or load, so the view goes back to its
        /// starting buttons and status.
        /// </summary>
        private async Task OnJobUpdate()
        {
            if (NotificationService.MainForm.Job == null)
            {
                ResetStatuses();
                StateHasChanged();
            }

            // Only gives the method an awaited point; it has no other effect.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Hides the buttons and renders before the first API call, then records the AtWork event
        /// on the server. A job that is already assigned is loaded at once. Otherwise the search
        /// loop starts.
        /// </summary>
        private async Task OnAtWorkButtonClicked()
        {
            _showButtons = false;
            NotificationService.MainForm.CurrentTypistStatus = TypistEventType.AtWork;
            StateHasChanged();
            await NotificationService.ApiService.CreateTypistEvent(TypistEventType.AtWork);
            var currentJob = await NotificationService.ApiService.GetCurrentlyAssignedJob();
            if (currentJob != null)
            {
                NotificationService.MainForm.Job = currentJob;
                // LoadJob resets the statuses and restores the buttons itself.
                await LoadJob();
                _showButtons = true;
                return;
            }

            _searchingForJob = true;
            _message = "There are currently no jobs available. Please wait until one arrives.";
            StateHasChanged();
            // The loop runs on the thread pool and is not awaited, so this handler returns while
            // polling goes on. The loop renders through InvokeAsync.
            Task.Run(() => SearchForJob());

        }

        /// <summary>
        /// Stops any search first, then auto-saves the document while Job is still set, before the
        /// job, transcript and maps are cleared. The status is assigned last, after JobUpdate and
        /// ResetTabs. If OnJobUpdate runs during JobUpdate, its ResetStatuses writes NotAtWork, and
        /// this later assignment keeps the chosen NotAtWork or OnBreak value.
        /// </summary>
        private async Task OnNotAtWorkButtonClicked(TypistEventType typistEventType)
        {
            _showLoading = true;
            StateHasChanged();            
            if (_searchingForJob)
            {
                await StopJobSearch();
            }

            NotificationService.MainForm.AutoSaveDocument();

            NotificationService.MainForm.TypistTrainingJob = null;

            NotificationService.MainForm.Job = null;
            NotificationService.MainForm.DocumentLoaded = false;
            NotificationService.MainForm.TranscriptModel = null;
            NotificationService.MainForm.DocumentPositionToAudioPositionInSecsMap = new Dictionary<int, int>();
            NotificationService.MainForm.WordToAudioPositionInSecsMap = new Dictionary<string, int>();
            NotificationService.JobUpdate();
            NotificationService.MainForm.ResetTabs();
            NotificationService.MainForm.CurrentTypistStatus = typistEventType;
            _showLoading = false;
        }

        /// <summary>
        /// Clearing the flag makes the SearchForJob loop leave at its next check, which can be up
        /// to 15 seconds later, after its delay. After a one-second pause the server is asked
        /// whether a job got assigned anyway, since a RequestJob call may already have been under
        /// way. If none was assigned, NotAtWork is recorded and the view reset. If one was, it is
        /// loaded so that no assigned job is left idle.
        /// </summary>
        private async Task StopJobSearch()
        {
            _searchingForJob = false;
            StateHasChanged();
            await Task.Delay(1000);
            var currentJob = await NotificationService.ApiService.GetCurrentlyAssignedJob();
            if (currentJob == null)
            {
                await NotificationService.ApiService.CreateTypistEvent(TypistEventType.NotAtWork);
                ResetStatuses();
                return;
            }
            NotificationService.MainForm.Job = currentJob;
            await LoadJob();
        }
        /// <summary>
        /// Closes the media player on the main form's UI thread through BeginInvoke, then loads the
        /// job that RequestJob already stored in MainForm.Job. The ResetStatuses call inside
        /// LoadJob stops the countdown.
        /// </summary>
        private async void AcceptJob()
        {
            NotificationService.MainForm.BeginInvoke(() =>
            {
                Utility.CloseMediaPlayer();
            });
            await LoadJob();

        }

        /// <summary>
        /// Hands the offered job back to the server queue, then restores the starting view and
        /// NotAtWork status.
        /// </summary>
        private async Task RejectJob()
        {
            NotificationService.MainForm.BeginInvoke(() =>
            {
                Utility.CloseMediaPlayer();
            });
            await NotificationService.ApiService.ReturnCurrentlyAssignedJob();
            ResetStatuses();
        }

        /// <summary>
        /// Logging out closes the hosting main form.
        /// </summary>
        private void OnLogout()
        {
            NotificationService.MainForm.Close();
        }

        /// <summary>
        /// Returns the view to its starting state: timer stopped, search and offer cleared, message
        /// emptied so the heading is hidden, buttons shown, and status NotAtWork. It does not
        /// render; callers render themselves.
        /// </summary>
        private void ResetStatuses()
        {

            _timer.Stop();
            _searchingForJob = false;
            _showLoading = false;
            _message = "";
            _jobFound = false;
            _showButtons = true;
            NotificationService.MainForm.CurrentTypistStatus = TypistEventType.NotAtWork;

        }

        /// <summary>
        /// Polls until _searchingForJob is cleared, either by StopJobSearch or by RequestJob on
        /// success, or until a break. Each pass reads the schedule status. A scheduled typist
        /// requests a job. A typist who is not scheduled and is locked out stops with a message.
        /// Otherwise the waiting message is shown and a job is requested anyway. Job types are
        /// fetched once and fetched again on any pass where the list is empty.
        /// </summary>
        private async Task SearchForJob()
        {
            var jobTypes = await NotificationService.ApiService.GetJobTypes();
            // Reset at the start of each search so that every new search plays the no-job sound
            // once.
            _hasPlayedNoJobSound = false;
            while (_searchingForJob)
            {
                try
                {
                    if (!jobTypes.Any())
                    {
                        jobTypes = await NotificationService.ApiService.GetJobTypes();
                    }

                    var typistLatestScheduleStatus = await NotificationService.ApiService.GetTypistLatestScheduleStatus();
                    // A null schedule status counts as not scheduled, and IsTypistLockedOut treats
                    // it as locked out.
                    bool isTypistScheduledToWork = typistLatestScheduleStatus?.IsScheduledToWork == true;

                    List<int> typistJobTypeIds = jobTypes.Select(x => x.Id).ToList();

                    // Worked out on every pass, but only looked at when the typist is not
                    // scheduled.
                    bool isTypistLockedOut = IsTypistLockedOut(typistJobTypeIds, typistLatestScheduleStatus);

                    if (isTypistScheduledToWork)
                    {
                        var jobResponse = await RequestJob();
                        // A Result of 1 means RequestJob has already stored the job and started
                        // the offer countdown.
                        if (jobResponse.Result == 1)
                        {
                            break;
                        }
                    }
                    else if (isTypistLockedOut)
                    {
                        _message = "You are not scheduled to work at this time.";
                        _searchingForJob = false;
                        _showButtons = true;
                        _showLoading = false;
                        await InvokeAsync(StateHasChanged);                        
                        break;
                    }
                    else
                    {
                        _message = "There are currently no jobs available. Please wait until one arrives.";
                        await InvokeAsync(StateHasChanged);
                        var jobResponse =  await RequestJob();
                        if (jobResponse.Result == 1)
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {

                }
                // Also reached after a caught exception, so failed passes retry every 15 seconds.
                // A break skips the delay.
                await Task.Delay(15000);
            }
            
        }

        /// <summary>
        /// On Result 1 it fetches the assigned job into MainForm.Job, ends the search, opens a
        /// 60-second offer, starts the countdown and plays the new-job sound on the UI thread. Any
        /// other result plays the no-job sound, but only the first time in a search. The response
        /// is returned so the loop can decide whether to stop.
        /// </summary>
        private async Task<ServiceResponse> RequestJob()
        {
            ServiceResponse response = await NotificationService.ApiService.RequestJob();

            if (response.Result == 1)
            {
                NotificationService.MainForm.Job = await NotificationService.ApiService.GetCurrentlyAssignedJob();
                _searchingForJob = false;
                _jobFound = true;
                _counter = 60;
                _message = $"We have an available job for you. You have {_counter} secs to accept.";
                await InvokeAsync(StateHasChanged);
                // Started after the first offer render. TimerTick then lowers the counter once per
                // second.
                this._timer.Start();
                NotificationService.MainForm.BeginInvoke(async () =>
                {
                    await Utility.PlayNotification(NotificationType.NewJob);
                });
            }
            else if (!_hasPlayedNoJobSound)
            {
                _hasPlayedNoJobSound = true;
                NotificationService.MainForm.BeginInvoke(async () =>
                {
                    await Utility.PlayNotification(NotificationType.NoJob);
                });
            }

            return response;

        }

        /// <summary>
        /// Returns true for a null status. Otherwise it returns false as soon as any of the
        /// typist's job types in the three checked groups is missing from LockedOutJobTypeIds. For
        /// example, types [Verbatim, Edited] with locked [Verbatim] give false, because Edited is
        /// open; with locked [Verbatim, Edited] the result is true. Types outside these groups
        /// never count as open.
        /// </summary>
        private bool IsTypistLockedOut(List<int> typistJobTypeIds, TypistLatestScheduleStatusViewModel latestScheduleStatus)
        {
            if (latestScheduleStatus == null)
            {
                return true;
            }

            if (typistJobTypeIds.Any(x => x == (int)JobTypeEnum.Verbatim || x == (int)JobTypeEnum.NaturalVerbatim))
            {
                // Verbatim group: one verbatim type that is not locked out is enough.
                if (typistJobTypeIds.Any(x => (x == (int)JobTypeEnum.Verbatim || x == (int)JobTypeEnum.NaturalVerbatim) &&
                                              !latestScheduleStatus.LockedOutJobTypeIds.Contains(x)))
                {
                    return false;
                }
            }

            // Second group: the foreach returns false on the first listed type that is not locked
            // out.
            if (typistJobTypeIds.Any(x => x == (int)JobTypeEnum.Transcript || x == (int)JobTypeEnum.Edited ||
                                                     x == (int)JobTypeEnum.Polished || x == (int)JobTypeEnum.TimeInRedo  || x == (int)JobTypeEnum.Proofread))
            {
                foreach (var item in typistJobTypeIds.Where(x => x == (int)JobTypeEnum.Transcript || x == (int)JobTypeEnum.Edited ||
                                                                 x == (int)JobTypeEnum.Polished || x == (int)JobTypeEnum.TimeInRedo  || x == (int)JobTypeEnum.Proofread))
                {
                    if (!latestScheduleStatus.LockedOutJobTypeIds.Contains(item))
                    {
                        return false;
                    }
                }
                        
            }

            // AIEdited is checked on its own, last.
            if (typistJobTypeIds.Any(x => x == (int)JobTypeEnum.AIEdited) && 
                !latestScheduleStatus.LockedOutJobTypeIds.Contains((int)JobTypeEnum.AIEdited))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on a timer thread, so it renders through InvokeAsync. Starting from 60, the 60th
        /// tick reaches zero, stops the timer, resets the view and returns the job. The message is
        /// set after ResetStatuses because ResetStatuses clears _message.
        /// </summary>
        private async void TimerTick(object sender, ElapsedEventArgs e)
        {
            this._counter--;
            if (this._counter == 0)
            {
                this._timer.Stop();
                ResetStatuses();
                await NotificationService.ApiService.ReturnCurrentlyAssignedJob();
                this._message = "Job was returned back to queue.";
            }
            else
            {
                this._message = $"We have an available job for you. You have {this._counter} secs to accept.";
            }

            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Requires MainForm.Job to be set. A null job fails inside the outer try and is logged and
        /// shown. Afterwards the buttons come back and the status is AtWork, whether or not loading
        /// succeeded.
        /// </summary>
        private async Task LoadJob()
        {
            this.NotificationService.MainForm.TypistTrainingJob = null;
            // Stops any offer countdown and clears search state before the loading spinner
            // replaces the buttons.
            ResetStatuses();
            _showButtons = false;
            _showLoading = true;
            StateHasChanged();

            try
            {
                NotificationService.MainForm.DocumentLoaded = false;
                // Undo stays off while content is being loaded and is turned back on just before
                // SetupJob.
                NotificationService.WordRichEditControl.Options.DocumentCapabilities.Undo = DocumentCapability.Disabled;
                NotificationService.MainForm.ReachedEndOfAudio = false;
                // A blank document and empty maps replace the previous job's data, so none of it
                // remains if a download below fails.
                NotificationService.WordRichEditControl.CreateNewDocument(false);
                NotificationService.MainForm.DocumentPositionToAudioPositionInSecsMap = new Dictionary<int, int>();
                NotificationService.MainForm.WordToAudioPositionInSecsMap = new Dictionary<string, int>();
                NotificationService.MainForm.TranscriptModel = null;

                //fetch audio map and AITranscripts
                if (!string.IsNullOrEmpty(NotificationService.MainForm.Job.AudioMapUrl))
                {
                    // A failed or unreadable audio map is ignored, and the maps stay empty.
                    try
                    {
                        var json = await _httpClient.GetStringAsync(NotificationService.MainForm.Job.AudioMapUrl);
                        var audioMap = JsonConvert.DeserializeObject<AudioMap>(json);

                        if (audioMap != null)
                        {
                            NotificationService.MainForm.DocumentPositionToAudioPositionInSecsMap =
                                audioMap.DocumentPositionToAudioPositionInSecsMap;
                            NotificationService.MainForm.WordToAudioPositionInSecsMap = audioMap.WordToAudioPositionInSecsMap;
                        }
                    }
                    catch (System.Exception)
                    {

                       
                    }
                    
                }

                if (!string.IsNullOrEmpty(NotificationService.MainForm.Job.AiTranscriptUrl))
                {
                    // A failed transcript fetch is ignored, and TranscriptModel stays null.
                    try
                    {
                        string json = await _httpClient.GetStringAsync(NotificationService.MainForm.Job.AiTranscriptUrl);
                        NotificationService.MainForm.TranscriptModel = JsonConvert.DeserializeObject<TranscriptModel>(json);
                    }
                    catch (System.Exception)
                    {
                        
                    }
                    
                }

            

                NotificationService.MainForm.RemoveTabs();

                // The rating form comes from the server's rating file when a rating view model
                // exists, otherwise from the built-in default form.
                if (Utility.ShowRatingTab(NotificationService))
                {
                    // load ratings
                    var ratingFormViewModel = await NotificationService.ApiService.GetTypistRatingViewModel(NotificationService.MainForm.Job.Id);
                    if (ratingFormViewModel == null)
                    {
                        //load default
                        NotificationService.RatingsRichEditControl.LoadDocument(Properties.Resources.ProofreadingForm);
                    }
                    else
                    {
                        var ratingFormDocumentBytes = await _httpClient.GetByteArrayAsync(ratingFormViewModel.RatingFileUrl);
                        NotificationService.RatingsRichEditControl.LoadDocument(ratingFormDocumentBytes);
                    }
                }

                // Saved local metadata for this job wins when it exists and is not yet submitted.
                // Each non-empty part replaces what was just fetched from the server. A null
                // repository gives null metadata, so the server path runs.
                var documentMetadata = NotificationService.MainForm.DocumentMetadataRepository?.GetByJobId(NotificationService.MainForm.Job.Id);
                if (documentMetadata != null && !documentMetadata.IsSubmitted)
                {
                    if (documentMetadata.DocumentBytes != null && documentMetadata.DocumentBytes.Length > 0)
                    {
                        NotificationService.WordRichEditControl.LoadDocument(documentMetadata.DocumentBytes);
                    }

                    if (documentMetadata.RatingFormDocumentBytes != null && documentMetadata.RatingFormDocumentBytes.Length > 0)
                    {
                        NotificationService.RatingsRichEditControl.LoadDocument(documentMetadata.RatingFormDocumentBytes);
                    }

                    if (!string.IsNullOrEmpty(documentMetadata.AudioMapJsonString))
                    {
                        // Maps and transcript are assigned under the main form's LockObject.
                        lock (NotificationService.MainForm.LockObject)
                        {
                            var audioMap = JsonConvert.DeserializeObject<AudioMap>(documentMetadata.AudioMapJsonString);

                            if (audioMap != null)
                            {
                                NotificationService.MainForm.DocumentPositionToAudioPositionInSecsMap =
                                    audioMap.DocumentPositionToAudioPositionInSecsMap;
                                NotificationService.MainForm.WordToAudioPositionInSecsMap =
                                    audioMap.WordToAudioPositionInSecsMap;
                            }

                        }
                    }

                    if (!string.IsNullOrEmpty(documentMetadata.AiTranscriptJsonString))
                    {
                        lock (NotificationService.MainForm.LockObject)
                        {
                            NotificationService.MainForm.TranscriptModel =
                                JsonConvert.DeserializeObject<TranscriptModel>(documentMetadata.AiTranscriptJsonString);
                        }
                    }
                }
                else
                {
                    // Server path: get the job document record, then download its file.
                    var jobDocument = await NotificationService.ApiService.GetJobDocument();

                    if (jobDocument == null)
                    {
                        // Partial jobs and jobs assigned to a proofreader get up to three more
                        // immediate attempts, so at most four calls in all.
                        if (NotificationService.MainForm.Job.IsPartialJob ||
                            NotificationService.MainForm.Job.JobStatus == JobStatus.AssignedToProofreader)
                        {
                            int retryCount = 0;
                            while (jobDocument == null && retryCount < 3)
                            {
                                jobDocument = await NotificationService.ApiService.GetJobDocument();
                                retryCount++;
                            }
                        }
                       
                    }

                    if (jobDocument != null)
                    {
                        byte[] documentBytesToLoad = null;
                        int retryCount = 0;
                        // At most five download attempts, counted on success and on failure,
                        // stopping at the first non-empty result. For example, fail, fail, then
                        // success uses three attempts. Each failure is logged.
                        while ((documentBytesToLoad == null || documentBytesToLoad.Length == 0) && retryCount < 5)
                        {
                            try
                            {
                                documentBytesToLoad = await _httpClient.GetByteArrayAsync(jobDocument.FileUrl);
                                retryCount++;
                            }
                            catch (System.Exception e)
                            {
                                retryCount++;
                                ApplicationInsightsService.TrackException(
                                    NotificationService.MainForm.Typist.User.EmailAddress, e);
                            }
                        }

                        // If every attempt threw, the blank document created earlier stays in the
                        // editor.
                        if (documentBytesToLoad != null)
                        {
                            NotificationService.WordRichEditControl.LoadDocument(documentBytesToLoad);
                        }

                    }
                }


                // A PDF is fetched only for jobs with a page length. First throws if there is no
                // Normal stream; that is caught, logged and shown, and loading goes on.
                if (NotificationService.MainForm.Job.JobLengthInPages > 0)
                {
                    try
                    {
                        var streams = await NotificationService.ApiService.GetJobStreams();
                        var normalJobStream = streams.First(x => x.JobStreamType == JobStreamType.Normal);
                        var pdfBytes = await _httpClient.GetByteArrayAsync(normalJobStream.FileUrl);
                        NotificationService.WordPdfViewer.LoadDocument(new MemoryStream(pdfBytes));
                        System.Windows.Forms.MessageBox.Show("There is a PDF on this job.", "Alert");
                    }
                    catch (System.Exception ex)
                    {
                        ApplicationInsightsService.TrackException(NotificationService.MainForm.Typist.User.EmailAddress, ex);
                        System.Windows.Forms.MessageBox.Show(ex.ToString(), "Error");
                    }
                }


                NotificationService.WordRichEditControl.Options.DocumentCapabilities.Undo = DocumentCapability.Enabled;
                NotificationService.MainForm.DocumentLoaded = true;

                // Reached only when nothing above threw out of the outer try.
                NotificationService.MainForm.SetupJob();

            }
            catch (System.Exception e)
            {

                // Job may be null here, so its identifier is read with ?.
                ApplicationInsightsService.TrackException(NotificationService.MainForm.Typist.User.EmailAddress, e, NotificationService.MainForm.Job?.JobIdentifier);
                System.Windows.Forms.MessageBox.Show(e.ToString(), "Error");
            }
            _showButtons = true;
            _showLoading = false;
            NotificationService.MainForm.CurrentTypistStatus = TypistEventType.AtWork;
            StateHasChanged();
        }

        /// <summary>
        /// Keeps at most one open chatbot window reachable from this component.
        /// </summary>
        private void OpenChatbotForm()
        {
            // Close the existing form if it is open
            if (_chatbotForm != null && !_chatbotForm.IsDisposed)
            {
                _chatbotForm.Close();
            }

            // Create a new instance of the ChatbotForm
            _chatbotForm = new ChatbotForm(NotificationService);
            _chatbotForm.Show(); // Use Show() to avoid blocking the current thread
        }

        /// <summary>
        /// Removes every handler this component attached to the service and the timer so that later
        /// events can't reach a discarded component, then disposes the timer and the HTTP client.
        /// </summary>
        void IDisposable.Dispose()
        {
            this._timer.Elapsed -= TimerTick;
            NotificationService.LoadJob -= LoadJob;
            NotificationService.OnJobUpdate -= OnJobUpdate;
            NotificationService.OnHeartBeatUpdated -= OnHeartBeatUpdated;
            this._timer.Dispose();
            _httpClient.Dispose();
        }

    }
}

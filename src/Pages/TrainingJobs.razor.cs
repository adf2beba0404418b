/*
 * A hand-built Razor component that lists training jobs from NotificationService.ApiService and
 * lets the user start one in the shared rich edit control. PopulateTrainingJobs fills
 * _trainingJobs, and for trainees also _typistTrainingJobs; BuildRenderTree reads both to draw one
 * row per job. For trainees, only the job the API reports as next is enabled, and rows also get
 * Feedback buttons and Approved badges. The list reloads when parameters are set, when Refresh is
 * clicked, and whenever NotificationService raises OnPopulateTrainingJobs. Starting a job resets
 * MainForm state, loads a local unsubmitted draft or the downloaded document, optionally loads a
 * PDF, then calls MainForm.SetupTrainingJob.
 */
using DevExpress.XtraRichEdit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using EvvoTia.Services;
using EvvoTia.ViewModels;
using Microsoft.AspNetCore.Components.Web;
using EvvoTia.Models;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace EvvoTia.Pages
{
    public class TrainingJobs : ComponentBase, IDisposable
    {
        /// <summary>
        /// Rebuilt in place by PopulateTrainingJobs and iterated on every render; each entry
        /// becomes one button row.
        /// </summary>
        private List<TrainingJobModel> _trainingJobs = new List<TrainingJobModel>();
        /// <summary>
        /// Replaced only when the typist is a trainee; otherwise it keeps its earlier contents,
        /// which start empty.
        /// </summary>
        private List<TypistTrainingJobFullViewModel> _typistTrainingJobs = new List<TypistTrainingJobFullViewModel>();
        /// <summary>
        /// One client reused for document, PDF and correction downloads, and disposed together with
        /// the component.
        /// </summary>
        private HttpClient _httpClient = new HttpClient();
        private bool _showLoading = false;
        /// <summary>
        /// The last correction window opened, kept so that opening another one closes the previous
        /// window first.
        /// </summary>
        private ViewCorrectionForm _viewCorrectionForm;

        [Parameter]
        public NotificationService NotificationService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Checked on every render, so the instructions, Feedback buttons and Approved badges
            // follow the current typist type.
            bool isTrainee = NotificationService.MainForm.Typist.TypistType == Models.TypistType.Trainee;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid mt-3");

            if (_showLoading)
            {
                builder.AddMarkupContent(2, "<div class=\"d-flex justify-content-center mb-3\"><div class=\"spinner-border text-success\"></div></div>");
            }

            builder.OpenElement(3, "button");
            builder.AddAttribute(4, "type", "button");
            builder.AddAttribute(5, "class", "btn btn-primary");
            // Sequence numbers mark source positions rather than element instances, so every loop
            // iteration below reuses 15 to 31.
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnRefreshButtonClicked));
            builder.AddContent(7, "Refresh");
            builder.CloseElement();
            builder.AddMarkupContent(8, "\r\n\r\n    ");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card mt-2");
            builder.AddMarkupContent(11, "<div class=\"card-header\"><b>Training Jobs</b></div>\r\n        ");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "card-body");

            if (isTrainee)
            {
                builder.AddMarkupContent(14, "<h4>All training jobs must be completed before feedback will be provided and corrections can be made.\u00A0 Once feedback is provided, you will see it displayed below.\u00A0You can then use it to correct your work and resubmit your training jobs for further review and approval.</h4>");
            }

            foreach (var trainingJob in _trainingJobs)
            {
                string buttonText = $"Training Job {trainingJob.TrainingJobNumber}";

                if (trainingJob.Enabled)
                {
                    builder.OpenElement(15, "button");
                    builder.AddAttribute(16, "type", "button");
                    builder.AddAttribute(17, "class", "btn btn-success mt-2");
                    // The foreach variable is fresh for each iteration, so each lambda captures
                    // its own job id.
                    builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (Microsoft.AspNetCore.Components.Web.MouseEventArgs e) => OnTrainingJobButtonClicked(trainingJob.TrainingJobId)));
                    builder.AddContent(19, buttonText);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(20, "button");
                    builder.AddAttribute(21, "type", "button");
                    builder.AddAttribute(22, "class", "btn btn-success mt-2");
                    // A name-only attribute, which renders the button as disabled with no click
                    // handler attached.
                    builder.AddAttribute(23, "disabled");
                    builder.AddContent(24, buttonText);
                    builder.CloseElement();
                }

                if (isTrainee)
                {
                    // Jobs are matched by TrainingJobNumber, not by id; if several match, the
                    // first is used, and if none match, the row gets no Feedback button or badge.
                    TypistTrainingJobFullViewModel typistTrainingJob = _typistTrainingJobs.FirstOrDefault(x => x.TrainingJob.TrainingJobNumber == trainingJob.TrainingJobNumber);
                    if (typistTrainingJob != null)
                    {
                        // Feedback is offered only after a corrected document URL exists for this
                        // job.
                        if (!string.IsNullOrEmpty(typistTrainingJob.CorrectedDocumentUrl))
                        {
                            builder.OpenElement(25, "button");
                            builder.AddAttribute(26, "type", "button");
                            builder.AddAttribute(27, "class", "btn btn-warning mt-2 ml-2");
                            builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (Microsoft.AspNetCore.Components.Web.MouseEventArgs e) => OpenViewCorrectionForm(typistTrainingJob)));
                            builder.AddContent(29, "Feedback");
                            builder.CloseElement();
                        }

                        if (typistTrainingJob.TrainingJobStatus == TrainingJobStatus.Approved)
                        {
                            builder.AddMarkupContent(30, "<span class=\"badge badge-pill badge-primary ml-2\">Approved</span>");
                        }
                    }
                }

                builder.AddMarkupContent(31, "<br>");
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Removing before adding keeps exactly one subscription, even though this method runs
            // on every parameter set; removing a handler that was never added does nothing.
            NotificationService.OnPopulateTrainingJobs -= PopulateTrainingJobs;
            NotificationService.OnPopulateTrainingJobs += PopulateTrainingJobs;
            await PopulateTrainingJobs();
        }

        /// <summary>
        /// Explicit interface implementation, invoked when the component is removed; it drops the
        /// event subscription so the service no longer calls into this instance.
        /// </summary>
        void IDisposable.Dispose()
        {
            NotificationService.OnPopulateTrainingJobs -= PopulateTrainingJobs;
            _httpClient.Dispose();
        }

        private async Task OnRefreshButtonClicked()
        {
            await PopulateTrainingJobs();
        }

        /// <summary>
        /// Enables jobs for trainees only when the id matches the next job: with jobs 5, 6, 7 and
        /// next job 6, only 6 is enabled, and with no next job all are disabled. Non-trainees get
        /// every job enabled.
        /// </summary>
        private async Task PopulateTrainingJobs()
        {
            var trainingJobs = await NotificationService.ApiService.GetTrainingJobs();
            TrainingJobFullViewModel nextTrainingJob = null;
            if (NotificationService.MainForm.Typist.TypistType == Models.TypistType.Trainee)
            {
                nextTrainingJob = await NotificationService.ApiService.GetNextTrainingJob();
                _typistTrainingJobs = await NotificationService.ApiService.GetTypistTrainingJobs();
            }

            // Cleared only after all API calls finish, so a failing call leaves the previous list
            // in place and its exception goes to the caller.
            _trainingJobs.Clear();
            foreach (var trainingJob in trainingJobs)
            {
                TrainingJobModel trainingJobModel = new TrainingJobModel();
                trainingJobModel.TrainingJobId = trainingJob.Id;
                trainingJobModel.TrainingJobNumber = trainingJob.TrainingJobNumber;
                trainingJobModel.Enabled = true;

                if (NotificationService.MainForm.Typist.TypistType == Models.TypistType.Trainee)
                {
                    if (nextTrainingJob == null || nextTrainingJob.Id != trainingJob.Id)
                    {
                        trainingJobModel.Enabled = false;
                    }
                }

                _trainingJobs.Add(trainingJobModel);
            }

            // Needed because this also runs from the service event, outside the component's own
            // event handling, which would not otherwise re-render.
            StateHasChanged();
        }

        private async Task OnTrainingJobButtonClicked(int trainingJobId)
        {
            // Runs before the try block, so an exception here is not caught by the handler below.
            NotificationService.MainForm.RemoveTabs();
            try
            {
                _showLoading = true;
                // Renders the spinner before the first await so it is visible during the
                // downloads.
                this.StateHasChanged();

                NotificationService.MainForm.Job = null;
                NotificationService.MainForm.DocumentLoaded = false;

                // Undo stays off while the document is replaced and loaded, so the reset and the
                // loaded content are not undoable; it is turned back on after loading.
                NotificationService.WordRichEditControl.Options.DocumentCapabilities.Undo = DevExpress.XtraRichEdit.DocumentCapability.Disabled;
                NotificationService.WordRichEditControl.CreateNewDocument(false);

                // Fresh maps so audio positions recorded for the previous job do not carry over.
                NotificationService.MainForm.DocumentPositionToAudioPositionInSecsMap = new Dictionary<int, int>();
                NotificationService.MainForm.WordToAudioPositionInSecsMap = new Dictionary<string, int>();
                NotificationService.MainForm.ReachedEndOfAudio = false;

                TypistTrainingJobFullViewModel typistTrainingJob = await NotificationService.ApiService.StartTypistTrainingJob(trainingJobId);
                NotificationService.MainForm.TypistTrainingJob = typistTrainingJob;

                // Defaults are set on the new empty document before any content is loaded into it.
                NotificationService.WordRichEditControl.Document.DefaultCharacterProperties.FontName = "Arial";
                NotificationService.WordRichEditControl.Document.DefaultCharacterProperties.FontSize = 12;

                // A missing repository yields null here, which sends control to the download
                // branch.
                DocumentMetadata documentMetadata = NotificationService.MainForm.DocumentMetadataRepository?.GetByTypistTrainingJobId(typistTrainingJob.Id);

                // A local draft wins only while it is unsubmitted and non-empty; otherwise the
                // document comes from DocumentUrl, and an empty URL leaves the new blank document.
                if (documentMetadata != null && !documentMetadata.IsSubmitted && documentMetadata.DocumentBytes != null && documentMetadata.DocumentBytes.Length > 0)
                {
                    NotificationService.WordRichEditControl.LoadDocument(documentMetadata.DocumentBytes);
                }
                else
                {
                    if (!string.IsNullOrEmpty(typistTrainingJob.DocumentUrl))
                    {
                        // A separate try, so a failed download is reported but setup still
                        // continues with the blank document.
                        try
                        {
                            byte[] documentBytes = await _httpClient.GetByteArrayAsync(typistTrainingJob.DocumentUrl);
                            NotificationService.WordRichEditControl.LoadDocument(documentBytes);
                        }
                        catch (Exception exception)
                        {
                            ApplicationInsightsService.TrackException(NotificationService.MainForm.Typist.User.EmailAddress, exception, null);
                            System.Windows.Forms.MessageBox.Show(exception.Message, "Error");
                        }
                    }
                }

                // A positive page count means the job has a PDF, which is fetched from FileUrl
                // into the PDF viewer.
                if (typistTrainingJob.TrainingJob.PagesCount > 0)
                {
                    try
                    {
                        var bytes = await _httpClient.GetByteArrayAsync(typistTrainingJob.TrainingJob.FileUrl);
                        NotificationService.WordPdfViewer.LoadDocument(new MemoryStream(bytes));
                        System.Windows.Forms.MessageBox.Show("There is a PDF on this training job.", "Alert");
                    }
                    catch (Exception exception)
                    {
                        ApplicationInsightsService.TrackException(NotificationService.MainForm.Typist.User.EmailAddress, exception, null);
                        System.Windows.Forms.MessageBox.Show(exception.Message, "Error");
                    }
                }

                NotificationService.WordRichEditControl.Options.DocumentCapabilities.Undo = DevExpress.XtraRichEdit.DocumentCapability.Enabled;
                NotificationService.MainForm.DocumentLoaded = true;
                _showLoading = false;
                // Called last, after the document is loaded and DocumentLoaded is true.
                NotificationService.MainForm.SetupTrainingJob();
            }
            catch (Exception exception)
            {
                _showLoading = false;
                ApplicationInsightsService.TrackException(NotificationService.MainForm.Typist.User.EmailAddress, exception, null);
                System.Windows.Forms.MessageBox.Show(exception.Message, "Error");
            }
        }

        private async Task OpenViewCorrectionForm(TypistTrainingJobFullViewModel typistTrainingJob)
        {
            if (string.IsNullOrEmpty(typistTrainingJob.CorrectedDocumentUrl))
            {
                MessageBox.Show("Could not load corrected document", "Error");
                return;
            }

            try
            {
                // Downloaded before the current window is touched, so a failed download leaves any
                // open correction window as it was.
                var bytes = await _httpClient.GetByteArrayAsync(typistTrainingJob.CorrectedDocumentUrl);

                // The user may already have closed the window, which disposes it, so Close is
                // called only on a live one.
                if (_viewCorrectionForm != null && !_viewCorrectionForm.IsDisposed)
                {
                    _viewCorrectionForm.Close();
                }

                _viewCorrectionForm = new ViewCorrectionForm();
                _viewCorrectionForm.LoadDocument(bytes, typistTrainingJob.TrainingJob.TrainingJobNumber);
                _viewCorrectionForm.Show();
            }
            catch (Exception exception)
            {
                ApplicationInsightsService.TrackException(NotificationService.MainForm.Typist.User.EmailAddress, exception, null);
                System.Windows.Forms.MessageBox.Show(exception.Message, "Error");
            }
        }

        /// <summary>
        /// Per-row data for rendering: the id passed to the start call, the number shown on the
        /// button, and whether the button can be clicked.
        /// </summary>
        private class TrainingJobModel
        {
            public int TrainingJobId { get; set; }
            public int TrainingJobNumber { get; set; }
            public bool Enabled { get; set; }
        }
    }
}

/*
 * Builds a toolbar of checkboxes and buttons by hand in the render tree and keeps it in step with
 * the job open in the main form. On every job update, OnUpdate resets all flags and works out
 * which controls appear from the training job or the regular job. It also tells the main form
 * which side views to show. Checkbox handlers write back to the main form, and the PDF, rating
 * form and grammar check clear each other's flags. Speaker labels start with a submit request,
 * then a background poll stores the finished transcript on the main form, and a 200 ms loop
 * matches it against the audio position.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using EvvoTia.Models;
using EvvoTia.Services;
using EvvoTia.ViewModels;
using MouseEventArgs = Microsoft.AspNetCore.Components.Web.MouseEventArgs;

namespace EvvoTia.Pages
{
    /// <summary>
    /// Implements IDisposable so that the job-update subscription made in OnParametersSetAsync is
    /// removed when the component is torn down.
    /// </summary>
    public class WordOptions : ComponentBase, IDisposable
    {
        /// <summary>
        /// Most features use a pair of flags: the ...Checkbox flag decides whether the control is
        /// rendered at all, and the matching show flag is its checked state. OnUpdate recomputes
        /// both on every job update.
        /// </summary>
        private bool _showNotesButton = false;
        private bool _showPdfCheckbox = false;
        private bool _showPdf = false;
        private bool _showWordList = false;
        private bool _showRatingForm = false;
        private bool _showRatingFormCheckbox = false;

        private bool _showInstructionsCheckbox = false;
        private bool _showInstructions = false;

        /// <summary>
        /// _showLoadSpeakerLabels shows the Load Speakers button and _loadingSpeakerLabels shows a
        /// disabled spinner in its place. The speaker-label methods set these two flags opposite to
        /// each other while a request runs.
        /// </summary>
        private bool _showLoadSpeakerLabels = false;

        private bool _showGrammarCheck = false;
        private bool _loadingSpeakerLabels = false;
        /// <summary>
        /// A POST to this base endpoint creates a transcript job, and a GET on it with the returned
        /// id appended reads that job's status.
        /// </summary>
        private string _aiTranscriptionUrl = Environment.GetEnvironmentVariable("EVVOTIA_ASSEMBLYAI_URL") ?? "https://api.assemblyai.com/v2/transcript";
        private string _aiTranscriptionApiKey = "YOUR_ASSEMBLYAI_API_KEY";
        /// <summary>
        /// Text and CSS color of the current-speaker label. UpdateSpeakerLabels writes them from a
        /// background loop, and every job update clears them to empty.
        /// </summary>
        private string _speakerName;
        private string _speakerConfidenceColor;
        /// <summary>
        /// Each window is kept in a field so that opening it again first closes the earlier
        /// instance, which leaves at most one of each open.
        /// </summary>
        private PageNumberFormatForm _pageNumberFormatForm;
        private ClipBoardForm _clipBoardForm;
        private ChatbotForm _chatbotForm;
        private CancellationTokenSource _speakerLabelsCancellation;
        /// <summary>
        /// Read from user metadata in OnParametersSetAsync; when true, the chatbot button is not
        /// rendered.
        /// </summary>
        private bool _hideChatbotOnDocumentTab = false;


        /// <summary>
        /// Every method reaches the main form, the repositories and the API through this service,
        /// so it must be set before the first render.
        /// </summary>
        [Parameter]
        public NotificationService NotificationService { get; set; }

        /// <summary>
        /// Sequence numbers are fixed per source location so the diff can match elements between
        /// renders. Conditional controls keep their own number whether or not they appear.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");

            if (_showNotesButton)
            {
                AddButton(builder, 4, "btn btn-primary btn-sm",
                    EventCallback.Factory.Create<MouseEventArgs>(this, OnNotesButtonClicked), (MarkupString)"Notes");
            }

            if (_showInstructionsCheckbox)
            {
                AddCheckbox(builder, 5, "Show Instructions", OnShowInstructionsChanged, _showInstructions);
            }

            AddCheckbox(builder, 6, "Show Word List", OnShowWordListChanged, _showWordList);

            if (_showPdfCheckbox)
            {
                AddCheckbox(builder, 7, "Show PDF", OnShowPdfChanged, _showPdf);
            }

            if (_showRatingFormCheckbox)
            {
                AddCheckbox(builder, 8, "Show Rating Form", OnShowRatingFormChanged, _showRatingForm);
            }

            AddCheckbox(builder, 9, "Grammar Check", OnShowGrammarChanged, _showGrammarCheck);

            if (!_hideChatbotOnDocumentTab)
            {
                AddButton(builder, 10, "ml-5 btn btn-success btn-sm",
                    EventCallback.Factory.Create<MouseEventArgs>(this, OpenChatbotForm), (MarkupString)"<i class=\"fa-solid fa-robot\"></i>");
            }

            AddButton(builder, 11, "ml-5 btn btn-primary btn-sm",
                EventCallback.Factory.Create<MouseEventArgs>(this, OpenPageNumberFormatForm), (MarkupString)"Page Number Format");
            AddButton(builder, 12, "ml-5 btn btn-primary btn-sm",
                EventCallback.Factory.Create<MouseEventArgs>(this, ShowWordCountButtonClicked), (MarkupString)"Current Word Count");
            AddButton(builder, 13, "ml-5 btn btn-primary btn-sm",
                EventCallback.Factory.Create<MouseEventArgs>(this, OpenClipboard), (MarkupString)"Clipboard");

            // The Load button and the spinner have separate flags. LoadSpeakerLabels switches them
            // so that only one of the two shows while a request runs.
            if (_showLoadSpeakerLabels)
            {
                AddButton(builder, 14, "ml-5 btn btn-primary btn-sm",
                    EventCallback.Factory.Create<MouseEventArgs>(this, LoadSpeakerLabels), (MarkupString)"Load Speakers");
            }

            if (_loadingSpeakerLabels)
            {
                builder.AddMarkupContent(15, "<button class=\"ml-5 btn btn-primary btn-sm disabled\"><span class=\"spinner-border spinner-border-sm\"></span> Loading..</button>");
            }

            // The speaker label and the Rename button appear only once a transcript is on the main
            // form. The label's color comes from the confidence of the current utterance.
            if (NotificationService.MainForm.TranscriptModel != null)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "ml-5");
                builder.OpenElement(18, "span");
                builder.AddAttribute(19, "style", "color: " + _speakerConfidenceColor);
                builder.AddContent(20, _speakerName);
                builder.CloseElement();
                builder.OpenElement(21, "button");
                builder.AddAttribute(22, "type", "button");
                builder.AddAttribute(23, "class", "btn btn-primary btn-sm ml-2");
                builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RenameSpeaker));
                builder.AddContent(25, "Rename Speaker");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps its markup in a region so the inner sequence numbers 0 to 9 get their own
        /// numbering space. This keeps them from clashing with the caller's numbers, even though
        /// several checkboxes share this helper.
        /// </summary>
        private void AddCheckbox(RenderTreeBuilder builder, int sequence, string label, Action<ChangeEventArgs> onChange, bool isChecked)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-check ml-5 mt-1");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "form-check-label");
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "class", "form-check-input");
            builder.AddAttribute(6, "type", "checkbox");
            // The receiver is this component, so it re-renders after the handler runs, and
            // checkboxes whose flags were cleared then show unchecked.
            builder.AddAttribute(7, "onchange", EventCallback.Factory.Create(this, onChange));
            builder.AddAttribute(8, "checked", isChecked);
            builder.CloseElement();
            builder.AddContent(9, " " + label);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Uses the same region technique as AddCheckbox. The content is markup, so the chatbot
        /// button can pass an icon element instead of text.
        /// </summary>
        private void AddButton(RenderTreeBuilder builder, int sequence, string cssClass, EventCallback<MouseEventArgs> onClick, MarkupString content)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "button");
            builder.AddAttribute(2, "type", "button");
            builder.AddAttribute(3, "class", cssClass);
            builder.AddAttribute(4, "onclick", onClick);
            builder.AddContent(5, content);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Reads the chatbot preference, subscribes to job updates and runs OnUpdate once, so the
        /// panel reflects the job that is already open.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            var userMetadata = NotificationService.MainForm.UserMetadataRepository.Get();
            _hideChatbotOnDocumentTab = userMetadata.HideChatbotOnDocumentTab;
            NotificationService.OnJobUpdate -= OnUpdate;
            NotificationService.OnJobUpdate += OnUpdate;
            await OnUpdate();
        }

        /// <summary>
        /// Rebuilds all flags from scratch. A typist training job takes precedence, otherwise the
        /// regular job is used; with neither, only the word list checkbox and the fixed buttons
        /// remain.
        /// </summary>
        private async Task OnUpdate()
        {
            _showRatingForm = false;
            _showRatingFormCheckbox = false;
            _showNotesButton = false;
            _showPdfCheckbox = false;
            _showPdf = false;
            // The word list is checked again on every update, which discards any earlier choice
            // the user made.
            _showWordList = true;
            _showGrammarCheck = false;

            _showInstructionsCheckbox = false;
            _showInstructions = false;

            _showLoadSpeakerLabels = false;
            _loadingSpeakerLabels = false;
            _speakerName = "";
            _speakerConfidenceColor = "";
      
            // Training jobs always show instructions, and they show the PDF already checked
            // whenever the training job has at least one page.
            if (NotificationService.MainForm.TypistTrainingJob != null)
            {
                _showInstructionsCheckbox = true;
                _showInstructions = _showInstructionsCheckbox;

                _showPdfCheckbox = NotificationService.MainForm.TypistTrainingJob.TrainingJob.PagesCount > 0;
                _showPdf = _showPdfCheckbox;
                NotificationService.MainForm.SetPdfVisibility(_showPdfCheckbox);
                NotificationService.MainForm.SetWordListVisibility(_showWordList);
            }
            else if (NotificationService.MainForm.Job != null)
            {
                _showNotesButton = true;
                // A page count of 0 hides the PDF checkbox, while any positive length shows it
                // already checked.
                _showPdfCheckbox = NotificationService.MainForm.Job.JobLengthInPages > 0;
                _showPdf = _showPdfCheckbox;

                // The rating form checkbox appears for a partial job that this typist can proof,
                // or for a job assigned to a proofreader. It starts checked only in the
                // proofreader status.
                if (ShowRatingTab())
                {
                    _showRatingFormCheckbox = true;
                    if (NotificationService.MainForm.Job.JobStatus == JobStatus.AssignedToProofreader)
                    {
                        _showRatingForm = true;
                    }
                }
                else
                {
                    _showRatingFormCheckbox = false;
                }

                // Both API calls finish before the decision. The instructions checkbox appears,
                // checked, if management instructions exist or if any history entry is a typist
                // comment, a proofreader comment or a customer instruction.
                var managementInstructions = await NotificationService.ApiService.GetJobManagementInstructions();
                var histories = await NotificationService.ApiService.GetJobHistories();
                _showInstructionsCheckbox = managementInstructions.Any() || histories.Any(
                    x => x.HistoryType == HistoryType.TypistJobComments
                    || x.HistoryType == HistoryType.ProofreaderJobComments
                    || x.HistoryType == HistoryType.CustomerInstruction
                );
                _showInstructions = _showInstructionsCheckbox;
                NotificationService.MainForm.SetInstructionsVisibility(_showInstructions);

                // Only one side view is opened here, with the PDF taking priority over the rating
                // form. For example, a proofreader job with pages shows the PDF, while the rating
                // checkbox is checked but its view is not opened.
                if (_showPdf)
                {
                    NotificationService.MainForm.SetPdfVisibility(true);
                }
                else if (_showRatingForm)
                {
                    NotificationService.MainForm.SetRatingFormVisibility(true);
                }

                NotificationService.MainForm.SetWordListVisibility(_showWordList);

                // only show speaker labels when the job has an audio length and is of a supported job type
                if (NotificationService.MainForm.Job.JobLengthInSecs > 0 
                    && (NotificationService.MainForm.Job.JobTypeId == 2 
                    || NotificationService.MainForm.Job.JobTypeId == 4 
                    || NotificationService.MainForm.Job.JobTypeId == 7))
                {
                     
                    // Auto-load speaker labels
                    if (NotificationService.MainForm.TranscriptModel != null)
                    {
                        // With a transcript already loaded, the display loop starts at once on a
                        // thread-pool thread and is not awaited. Otherwise the user must press
                        // Load Speakers to fetch one.
                        _ = Task.Run(async () =>
                        {
                            await UpdateSpeakerLabels();
                        });
                    }
                    else
                    {
                        _showLoadSpeakerLabels = true;
                    }
                }
            }

            // Needed because OnUpdate also runs from the job-update event, outside Blazor's own
            // event handling.
            StateHasChanged();
        }

        /// <summary>
        /// Checkbox values arrive as booleans, and bool.Parse reads back their string form. The new
        /// state goes straight to the main form.
        /// </summary>
        private void OnShowWordListChanged(ChangeEventArgs e)
        {
            _showWordList = bool.Parse(e.Value.ToString());
            NotificationService.MainForm.SetWordListVisibility(_showWordList);
        }

        /// <summary>
        /// Turning the PDF on clears the grammar and rating flags, so their checkboxes render
        /// unchecked. Only the PDF visibility is sent to the main form, and turning it off leaves
        /// the other flags as they were.
        /// </summary>
        private void OnShowPdfChanged(ChangeEventArgs e)
        {
            _showPdf = bool.Parse(e.Value.ToString());

            NotificationService.MainForm.SetPdfVisibility(_showPdf);

            if (_showPdf)
            {
                _showGrammarCheck = false;
                _showRatingForm = false;
            }
        }

        /// <summary>
        /// Follows the same exclusive pattern as the PDF handler, but keeps the rating form on and
        /// clears the other two.
        /// </summary>
        private void OnShowRatingFormChanged(ChangeEventArgs e)
        {
            _showRatingForm = bool.Parse(e.Value.ToString());

            NotificationService.MainForm.SetRatingFormVisibility(_showRatingForm);

            if (_showRatingForm)
            {
                _showGrammarCheck = false;
                _showPdf = false;
            }
        }

        private void OnShowInstructionsChanged(ChangeEventArgs e)
        {
            _showInstructions = bool.Parse(e.Value.ToString());

            NotificationService.MainForm.SetInstructionsVisibility(_showInstructions);
        }

        /// <summary>
        /// Turning grammar check on clears the PDF and rating flags, marks the job as
        /// grammar-checked and asks the service to run the check. Turning it off only hides the
        /// view.
        /// </summary>
        private void OnShowGrammarChanged(ChangeEventArgs e)
        {
            _showGrammarCheck = bool.Parse(e.Value.ToString());

            NotificationService.MainForm.SetGrammarCheckVisibility(_showGrammarCheck);

            if (_showGrammarCheck)
            {
                _showRatingForm = false;
                _showPdf = false;

                if (NotificationService.MainForm.Job != null)
                {
                    NotificationService.MainForm.Job.GrammarWasChecked = true;
                }

                NotificationService.CheckGrammar();
            }
        }

        /// <summary>
        /// Does nothing without a regular job. Notes are stored on the job's document metadata,
        /// which is created on first use with a filename made of the job identifier plus .docx.
        /// </summary>
        private void OnNotesButtonClicked()
        {
            if (NotificationService.MainForm.Job == null)
            {
                return;
            }

            var documentMetaData = NotificationService.MainForm.DocumentMetadataRepository.GetByJobId(NotificationService.MainForm.Job.Id);
            if (documentMetaData == null)
            {
                documentMetaData = new DocumentMetadata()
                {
                    JobId = NotificationService.MainForm.Job.Id,
                    CreatedDate = DateTime.UtcNow,
                    Filename = NotificationService.MainForm.Job.JobIdentifier + ".docx"
                };
                NotificationService.MainForm.DocumentMetadataRepository.Create(documentMetaData);
            }

            var userMetadata = NotificationService.MainForm.UserMetadataRepository.Get();
            // A new notes window replaces the one the main form references each time, and its
            // closing handler saves the text back.
            NotificationService.MainForm.NotesForm = new NotesForm(userMetadata);
            NotificationService.MainForm.NotesForm.FormClosing += NotesForm_FormClosing;
            NotificationService.MainForm.NotesForm.SetNotes(documentMetaData.Notes);
            NotificationService.MainForm.NotesForm.Show();
        }

        /// <summary>
        /// Saves the notes text and the window size into the repositories, then detaches itself.
        /// Any exception is swallowed, so an error here never stops the window from closing.
        /// </summary>
        private void NotesForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                var notesForm = (NotesForm)sender;
                if (NotificationService.MainForm.Job == null)
                {
                    return;
                }

                // Metadata is looked up again for the job that is open at closing time, and
                // nothing is saved if no row exists for it.
                var documentMetaData = NotificationService.MainForm.DocumentMetadataRepository.GetByJobId(NotificationService.MainForm.Job.Id);
                if (documentMetaData != null)
                {
                    documentMetaData.Notes = notesForm.GetNotes();
                    documentMetaData.UpdatedDate = DateTime.UtcNow;
                    NotificationService.MainForm.DocumentMetadataRepository.Update(documentMetaData);
                }

                var userMetadata = NotificationService.MainForm.UserMetadataRepository.Get();
                if (userMetadata != null)
                {
                    userMetadata.NotesWindowWidth = notesForm.Width;
                    userMetadata.NotesWindowHeight = notesForm.Height;
                    NotificationService.MainForm.UserMetadataRepository.InsertOrUpdate(userMetadata);
                }

                notesForm.FormClosing -= NotesForm_FormClosing;
            }
            catch (Exception)
            {
                // ignore errors on close
            }
        }

        /// <summary>
        /// Reads the main form's Job without a null check; OnUpdate calls it only inside its
        /// regular-job branch.
        /// </summary>
        private bool ShowRatingTab()
        {
            if ((NotificationService.MainForm.Job.IsPartialJob && NotificationService.MainForm.Typist.CanProof)
                || NotificationService.MainForm.Job.JobStatus == JobStatus.AssignedToProofreader)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Closes an earlier window that is still open before creating a new one, so repeated
        /// clicks never leave duplicates.
        /// </summary>
        private void OpenPageNumberFormatForm()
        {
            if (_pageNumberFormatForm != null && !_pageNumberFormatForm.IsDisposed)
            {
                _pageNumberFormatForm.Close();
            }

            _pageNumberFormatForm = new PageNumberFormatForm(NotificationService);
            _pageNumberFormatForm.Show();
        }

        private void OpenClipboard()
        {
            if (_clipBoardForm != null && !_clipBoardForm.IsDisposed)
            {
                _clipBoardForm.Close();
            }

            _clipBoardForm = new ClipBoardForm(NotificationService);
            _clipBoardForm.Show();
        }

        /// <summary>
        /// Counts words through the main form using the shared rich edit control and shows the
        /// number in a modal box.
        /// </summary>
        private void ShowWordCountButtonClicked()
        {
            var wordCount = NotificationService.MainForm.GetActualWordCount(NotificationService.WordRichEditControl);
            MessageBox.Show($"Word Count: {wordCount}", "Word Count");
        }

        /// <summary>
        /// Swaps the button for the spinner, picks the high-quality stream and submits its file URL
        /// with speaker labelling requested. Polling then continues in the background, and this
        /// method returns once the job is submitted.
        /// </summary>
        private async Task LoadSpeakerLabels()
        {
            _showLoadSpeakerLabels = false;
            _loadingSpeakerLabels = true;
            StateHasChanged();

            // get stream
            var audioStream = NotificationService.MainForm.JobStreams.FirstOrDefault(
                x => x.JobStreamType == JobStreamType.HighQuality);
            // Without a high-quality stream, the button comes back and no request is made.
            if (audioStream == null)
            {
                MessageBox.Show("Unable to find default stream", "Error");
                _showLoadSpeakerLabels = true;
                _loadingSpeakerLabels = false;
                return;
            }

            // set speaker labels
            var client = new HttpClient();
            try
            {
                // The key is sent as the raw Authorization header value, with no scheme prefix.
                client.DefaultRequestHeaders.Add("Authorization", _aiTranscriptionApiKey);
                var data = new
                {
                    audio_url = audioStream.FileUrl,
                    speaker_labels = true
                };
                var json = JsonConvert.SerializeObject(data);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var response = await client.PostAsync(_aiTranscriptionUrl, content);
                var responseString = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    MessageBox.Show("Unable get speaker labels. Error:" + responseString, "Error");
                    _showLoadSpeakerLabels = true;
                    _loadingSpeakerLabels = false;
                    return;
                }

                var transcriptModel = JsonConvert.DeserializeObject<TranscriptModel>(responseString);
                // An immediate error status ends the attempt. Any other status carries an id that
                // PollForTranscript follows.
                if (transcriptModel.status == "error")
                {
                    MessageBox.Show("Unable get speaker labels, try again", "Error");
                    _showLoadSpeakerLabels = true;
                    _loadingSpeakerLabels = false;
                    return;
                }

                // Not awaited, so this method's HttpClient is disposed while polling uses its own
                // client.
                _ = Task.Run(async () =>
                {
                    await PollForTranscript(transcriptModel.id);
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable get speaker labels. Error:" + ex.Message, "Error");
                _showLoadSpeakerLabels = true;
                _loadingSpeakerLabels = false;
            }
            finally
            {
                client.Dispose();
            }
        }

        /// <summary>
        /// Checks the transcript about once a second. It ends on an HTTP failure or a request that
        /// throws, on completed, or on any status other than queued or processing. The failure
        /// exits restore the Load button, and completion starts the display loop.
        /// </summary>
        private async Task PollForTranscript(string transcriptId)
        {
            var client = new HttpClient();
            try
            {
                client.DefaultRequestHeaders.Add("authorization", _aiTranscriptionApiKey);

                string responseString;
                TranscriptModel transcriptModel;
                do
                {
                    // The wait comes before each request, so the first check happens one second
                    // after submission.
                    Thread.Sleep(1000);
                    var response = await client.GetAsync($"{_aiTranscriptionUrl}/{transcriptId}");
                    responseString = await response.Content.ReadAsStringAsync();

                    if (!response.IsSuccessStatusCode)
                    {
                        // This runs on a background thread, so message boxes are marshalled to the
                        // main form's UI thread and renders go through InvokeAsync.
                        NotificationService.MainForm.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
                        {
                            MessageBox.Show("Unable get speaker labels. Error:" + responseString, "Error");
                        }));

                        _showLoadSpeakerLabels = true;
                        _loadingSpeakerLabels = false;
                        await InvokeAsync(StateHasChanged);
                        return;
                    }

                    transcriptModel = JsonConvert.DeserializeObject<TranscriptModel>(responseString);
                    if (transcriptModel.status == "completed")
                    {
                        // Storing the transcript on the main form makes the render show the
                        // speaker area and keeps UpdateSpeakerLabels looping.
                        NotificationService.MainForm.TranscriptModel = transcriptModel;

                        NotificationService.MainForm.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
                        {
                            MessageBox.Show("Speaker labels loaded", "Success");
                        }));

                        _loadingSpeakerLabels = false;
                        await InvokeAsync(StateHasChanged);

                        _ = Task.Run(async () =>
                        {
                            await UpdateSpeakerLabels();
                        });

                        return;
                    }
                } while (transcriptModel.status == "queued" || transcriptModel.status == "processing");

                // Reached for a status outside queued, processing and completed, such as error,
                // and shows that status text to the user.
                NotificationService.MainForm.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    MessageBox.Show("Unable get speaker labels due to unknown status:" + transcriptModel.status, "Error");
                }));
                _showLoadSpeakerLabels = true;
                _loadingSpeakerLabels = false;
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {
                NotificationService.MainForm.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    MessageBox.Show("Unable get speaker labels. Error:" + ex.Message, "Error");
                }));
                _showLoadSpeakerLabels = true;
                _loadingSpeakerLabels = false;
                await InvokeAsync(StateHasChanged);
            }
            finally
            {
                client.Dispose();
            }
        }

        /// <summary>
        /// Runs until the main form's transcript becomes null, a newer loop starts or the component
        /// is disposed. Every 200 ms it converts the audio position to milliseconds and finds the
        /// utterance whose start and end enclose it.
        /// </summary>
        private async Task UpdateSpeakerLabels()
        {
            var cancellation = new CancellationTokenSource();
            Interlocked.Exchange(ref _speakerLabelsCancellation, cancellation)?.Cancel();
            while (NotificationService.MainForm.TranscriptModel != null && !cancellation.IsCancellationRequested)
            {
                // For example, 12.5 s becomes 12500, which falls inside an utterance spanning
                // 12000 to 13000. When ranges overlap, the first enclosing utterance wins.
                var pos = (await NotificationService.GetAudioPositionInSecs()) * 1000;
                bool found = false;
                foreach (var utterance in NotificationService.MainForm.TranscriptModel.utterances)
                {
                    if (pos >= utterance.start && pos <= utterance.end)
                    {
                        _speakerName = "Speaker: " + utterance.speaker;
                        // A confidence of 0.84 shows red, and 0.85 or higher shows black.
                        if (utterance.confidence < 0.85)
                        {
                            _speakerConfidenceColor = "red";
                        }
                        else
                        {
                            _speakerConfidenceColor = "black";
                        }
                        await InvokeAsync(StateHasChanged);
                        found = true;
                        break;
                    }
                }

                // Positions in gaps between utterances, or past the last one, show Unknown.
                if (!found)
                {
                    _speakerName = "Speaker: Unknown";
                    _speakerConfidenceColor = "black";
                    await InvokeAsync(StateHasChanged);
                }

                await Task.Delay(200);
            }
        }

        /// <summary>
        /// Both the label and the new name must be non-blank. The old label matches
        /// case-insensitively, so a and A rename the same speaker.
        /// </summary>
        private void RenameSpeaker()
        {
            var renameSpeakerForm = new RenameSpeakerForm();
            var result = renameSpeakerForm.ShowDialog(NotificationService.MainForm);
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            var speakerLabel = renameSpeakerForm.GetSpeakerLabel();
            var speakerName = renameSpeakerForm.GetSpeakerName();
            if (string.IsNullOrWhiteSpace(speakerLabel) || string.IsNullOrWhiteSpace(speakerName))
            {
                return;
            }

            // rename the speaker
            foreach (var utterance in NotificationService.MainForm.TranscriptModel.utterances)
            {
                if (utterance.speaker.Equals(speakerLabel, StringComparison.OrdinalIgnoreCase))
                {
                    // Renames in place on the shared transcript, so the shown label changes on the
                    // next 200 ms tick of UpdateSpeakerLabels.
                    utterance.speaker = speakerName;
                }
            }
        }

        private void OpenChatbotForm()
        {
            if (_chatbotForm != null && !_chatbotForm.IsDisposed)
            {
                _chatbotForm.Close();
            }

            _chatbotForm = new ChatbotForm(NotificationService);
            _chatbotForm.Show();
        }

        /// <summary>
        /// Removes the handler so job updates no longer call into a disposed component.
        /// </summary>
        void IDisposable.Dispose()
        {
            NotificationService.OnJobUpdate -= OnUpdate;
            _speakerLabelsCancellation?.Cancel();
        }
    }
}

/*
 * Shows a read-only panel about the job the typist currently has open. Its cards hold file
 * details, proofing range, document history and ticket links, followed by instruction text boxes.
 * `OnParametersSetAsync` subscribes `OnUpdate` to `NotificationService.OnJobUpdate` and runs it
 * once. `OnUpdate` reads `MainForm` and several `ApiService` calls into private fields, then calls
 * `StateHasChanged`. `BuildRenderTree` renders only from those fields, so every displayed value
 * must be set in `OnUpdate` first. `Dispose` removes the subscription.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using EvvoTia.Services;

namespace EvvoTia.Pages
{
    public class JobInformation : ComponentBase, IDisposable
    {
        /// <summary>
        /// Each instruction string is a bullet list built by `OnUpdate`, and an empty string hides
        /// its box entirely.
        /// </summary>
        private string _jobInstructions = "";
        private string _customerInstructions = "";
        private string _groupInstructions = "";
        private string _managementInstructions = "";
        private string _proofreaderCommentsInstructions = "";

        /// <summary>
        /// Set only when `Utility.JobRequiredProofing` approves the current job; `OnUpdate` resets
        /// it to false on every run.
        /// </summary>
        private bool _showProofing = false;

        /// <summary>
        /// One display line per typist record plus a final line for the current typist, filled only
        /// for rating-tab or tier-2 users.
        /// </summary>
        private List<string> _documentHistory = [];

        /// <summary>
        /// These header fields are overwritten in both the training and regular job branches. When
        /// neither kind of job is present they keep their previous values.
        /// </summary>
        private string _fileStatus;
        private string _fileName;
        private string _font;
        private string _category;
        private string _typingStartTime;
        private string _typingEndTime;

        private string _proofingStartTime;
        private string _proofingEndTime;
        private string _proofingMessage;

        /// <summary>
        /// Rendered as one link button per ticket; empty hides the Tickets card.
        /// </summary>
        private List<ViewModels.TicketFullViewModel> _tickets = [];

        #region parameters

        /// <summary>
        /// Supplies `MainForm` state, `ApiService` calls and the `OnJobUpdate` event, and is
        /// dereferenced without null checks throughout.
        /// </summary>
        [Parameter] public NotificationService NotificationService { get; set; }

        #endregion

        #region rendering

        /// <summary>
        /// Markup is built by hand with fixed sequence numbers so Blazor's diffing can match frames
        /// between renders. Each helper call gets one outer number and wraps its own frames in a
        /// region, so numbers inside a helper restart at 0 without clashing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The container wraps everything. The inner row holds the side-by-side cards and is
            // closed before the instruction boxes, which stack below it.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card col");
            AddCardHeader(builder, 6, "Job Information");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card-body");
            AddInfoRow(builder, 9, "File Status:", _fileStatus);
            AddInfoRow(builder, 10, "File Name:", _fileName);
            AddInfoRow(builder, 11, "Font:", _font);
            AddInfoRow(builder, 12, "Category:", _category);
            AddInfoRow(builder, 13, "Typing Start Time:", _typingStartTime);
            AddInfoRow(builder, 14, "Typing End Time:", _typingEndTime);
            builder.CloseElement();
            builder.CloseElement();

            // Both this card and the next use the header text "Document History". Their distinct
            // sequence numbers keep them separate frames.
            if (_showProofing)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "card col");
                AddCardHeader(builder, 17, "Document History");
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "card-body");
                builder.OpenElement(20, "h4");
                builder.AddAttribute(21, "class", "text-center");
                builder.AddContent(22, _proofingMessage);
                builder.CloseElement();
                AddInfoRow(builder, 23, "Proofing Start Time:", _proofingStartTime);
                AddInfoRow(builder, 24, "Proofing End Time:", _proofingEndTime);
                builder.CloseElement();
                builder.CloseElement();
            }

            // The loop reuses sequences 31–32 for every entry, which Blazor allows for repeated
            // content, but entries have no keys so they are matched by position.
            if (_documentHistory.Any())
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "card col");
                AddCardHeader(builder, 27, "Document History");
                builder.OpenElement(28, "div");
                builder.AddAttribute(29, "class", "card-body");
                builder.OpenElement(30, "ul");
                foreach (string entry in _documentHistory)
                {
                    builder.OpenElement(31, "li");
                    builder.AddContent(32, entry);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            if (_tickets.Any())
            {
                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", "card col");
                AddCardHeader(builder, 35, "Tickets");
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "card-body");
                foreach (ViewModels.TicketFullViewModel ticket in _tickets)
                {
                    // Links open the external typist app's ticket page in a new tab, with the
                    // ticket id passed in the query string.
                    string ticketUrl =
                        $"{NotificationService.MainForm.TypistAppServiceUrl}/Home/ViewTicket?ticketId={ticket.Id}";
                    // The ticket is marked current when its typist is the logged-in typist, which
                    // shows it as a warning-styled "Current Ticket" button.
                    bool isCurrentTicket = ticket.TypistId == NotificationService.MainForm.Typist.Id;
                    builder.OpenElement(38, "a");
                    builder.AddAttribute(39, "href", ticketUrl);
                    builder.AddAttribute(40, "target", "_blank");
                    builder.AddAttribute(41, "role", "button");
                    builder.AddAttribute(42, "class", isCurrentTicket ? "btn btn-warning" : "btn btn-secondary");
                    builder.AddContent(43, isCurrentTicket ? "Current Ticket" : "Previous Ticket");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();

            // Boxes appear in this fixed order. Management instructions get a taller textarea (15
            // rows) than the others (10).
            AddInstructionsBox(builder, 44, "Job Instructions", _jobInstructions, "10");
            AddInstructionsBox(builder, 45, "Customer Instructions", _customerInstructions, "10");
            AddInstructionsBox(builder, 46, "Group Instructions", _groupInstructions, "10");
            AddInstructionsBox(builder, 47, "Comments For Proofreader", _proofreaderCommentsInstructions, "10");
            AddInstructionsBox(builder, 48, "Management Instructions", _managementInstructions, "15");

            builder.CloseElement();
        }

        /// <summary>
        /// Renders a bold title inside a `card-header` div, all within a region opened at the
        /// caller's sequence number.
        /// </summary>
        private static void AddCardHeader(RenderTreeBuilder builder, int sequence, string title)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card-header");
            builder.OpenElement(2, "b");
            builder.AddContent(3, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a two-column row of label and value. A null value adds no text, leaving the
        /// value column blank.
        /// </summary>
        private static void AddInfoRow(RenderTreeBuilder builder, int sequence, string label, string value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col");
            builder.AddContent(4, label);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col");
            builder.AddContent(7, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// `rows` is passed through as the textarea's `rows` attribute string.
        /// </summary>
        private static void AddInstructionsBox(RenderTreeBuilder builder, int sequence, string title, string text, string rows)
        {
            // Returning before `OpenRegion` means an empty box emits no frames at all, so the
            // whole label and textarea disappear.
            if (string.IsNullOrEmpty(text))
                return;

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-group");
            builder.OpenElement(2, "label");
            builder.OpenElement(3, "b");
            builder.AddContent(4, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(5, "textarea");
            builder.AddAttribute(6, "class", "form-control");
            builder.AddAttribute(7, "rows", rows);
            // A boolean true makes Blazor emit the bare `readonly` attribute, so the typist can
            // scroll but not edit.
            builder.AddAttribute(8, "readonly", true);
            builder.AddContent(9, text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        #endregion

        protected override async Task OnParametersSetAsync()
        {
            // Unsubscribing first keeps exactly one handler attached even though this runs every
            // time parameters are set.
            NotificationService.OnJobUpdate -= OnUpdate;
            NotificationService.OnJobUpdate += OnUpdate;

            await OnUpdate();
        }

        /// <summary>
        /// Rebuilds all display state for the current job. The training-job branch wins and returns
        /// early. Otherwise the regular-job branch runs, or only the reset happens when there is no
        /// job. Each path ends with `StateHasChanged` so the event-driven calls also re-render.
        /// </summary>
        private async Task OnUpdate()
        {
            // Lists and instructions are cleared first because the code below appends to them with
            // `+=` and `Add`. Without this, repeated updates would duplicate entries.
            _showProofing = false;
            _jobInstructions = "";
            _customerInstructions = "";
            _groupInstructions = "";
            _proofreaderCommentsInstructions = "";
            _managementInstructions = "";
            _documentHistory = [];
            _tickets = [];


            #region training job

            if (NotificationService.MainForm.TypistTrainingJob != null)
            {
                // A training job gets fixed font and category values. Its range runs from zero to
                // the raw audio length, and only management instructions are shown.
                this._fileStatus = "Training";
                this._fileName = "Training Job " + NotificationService.MainForm.TypistTrainingJob.TrainingJob
                    .TrainingJobNumber;
                this._font = "Arial 12 point";
                this._category = "General";
                TimeSpan jobStartPosition = TimeSpan.FromSeconds(0);
                TimeSpan jobEndPosition = TimeSpan.FromSeconds(NotificationService.MainForm.TypistTrainingJob
                    .TrainingJob.RawAudioLength);
                // `hh` is the hours component of the `TimeSpan`, so 3725 seconds formats as
                // `01:02:05`, and whole days are not shown.
                this._typingStartTime = jobStartPosition.ToString(@"hh\:mm\:ss");
                this._typingEndTime = jobEndPosition.ToString(@"hh\:mm\:ss");
                this._managementInstructions = NotificationService.MainForm.TypistTrainingJob.TrainingJob.Instructions;
                StateHasChanged();
                return;
            }

            #endregion

            if (NotificationService.MainForm.Job != null)
            {
                #region time

                TimeSpan jobStart = TimeSpan.FromSeconds(0);
                TimeSpan jobEnd = TimeSpan.FromSeconds(NotificationService.MainForm.Job.JobLengthInSecs);
                this._typingStartTime = jobStart.ToString(@"hh\:mm\:ss");
                this._typingEndTime = jobEnd.ToString(@"hh\:mm\:ss");

                #endregion

                #region file status

                // "Partial" takes precedence over "Proof": a partial job assigned to a proofreader
                // still shows "Partial".
                this._fileStatus = "New";
                if (NotificationService.MainForm.Job.IsPartialJob == true)
                {
                    this._fileStatus = "Partial";
                }
                else if (NotificationService.MainForm.Job.JobStatus == DataAccess.SqLite.JobStatus.AssignedToProofreader)
                {
                    this._fileStatus = "Proof";
                }

                #endregion

                this._fileName = NotificationService.MainForm.Job.JobIdentifier;

                #region font and category

                // With no preference the font stays empty and size 0, giving the text " 0 point".
                ViewModels.PreferenceFullViewModel? typistPreference = await NotificationService.ApiService.GetJobPreference();

                int fontSize = 0;
                string fontType = "";
                if (typistPreference != null)
                {
                    switch (typistPreference.JobFontTypeface)
                    {
                        case DataAccess.SqLite.JobFontTypeface.Arial:
                            fontType = "Arial";
                            break;
                        case DataAccess.SqLite.JobFontTypeface.CourierNew:
                            fontType = "Courier New";
                            break;
                        case DataAccess.SqLite.JobFontTypeface.Palantino:
                            fontType = "Palantino";
                            break;
                        case DataAccess.SqLite.JobFontTypeface.Garamond:
                            fontType = "Garamond";
                            break;
                        case DataAccess.SqLite.JobFontTypeface.Calibri:
                            fontType = "Calibri";
                            break;
                        // Any typeface not listed, including unknown enum values, is shown as
                        // Times New Roman.
                        default:
                            fontType = "Times New Roman";
                            break;
                    }

                    fontSize = typistPreference.JobFontSize;
                }


                // For example, a Calibri preference with size 11 yields "Calibri 11 point".
                this._font = fontType + " " + fontSize + " point";

                // Job type ids map to categories here: 5 is Spanish, 3 or 4 is Legal, and anything
                // else is General. `_category` must be set before the proofing section, which
                // embeds it in `_proofingMessage`.
                if (NotificationService.MainForm.Job.JobTypeId == 5)
                {
                    this._category = "Spanish";
                }
                else if (NotificationService.MainForm.Job.JobTypeId == 3 ||
                    NotificationService.MainForm.Job.JobTypeId == 4)
                {
                    this._category = "Legal";
                }
                else
                {
                    this._category = "General";
                }

                #endregion

                #region instructions

                List<ViewModels.AdminSettingFullViewModel> adminSettings = await NotificationService.ApiService.GetJobManagementInstructions();
                List<ViewModels.HistoryFullViewModel> histories = await NotificationService.ApiService.GetJobHistories();
                // Job instructions come from history notes, while customer and group instructions
                // come from admin settings. A setting carrying both a customer id and a group id
                // appears in both boxes.
                foreach (var history in histories.Where(x => x.HistoryType == DataAccess.SqLite.HistoryType.CustomerInstruction))
                    _jobInstructions += "• " + history.Note + "\n";
                foreach (var adminSetting in adminSettings.Where(x => x.CustomerId != null))
                    _customerInstructions += "• " + adminSetting.ManagementInstructions + "\n";
                foreach (var adminSetting in adminSettings.Where(x => x.GroupId != null))
                    _groupInstructions += "• " + adminSetting.ManagementInstructions + "\n";
                // The sound is queued through `MainForm.BeginInvoke`, so `OnUpdate` does not wait
                // for it. It plays on every update that finds instructions, unless the user has
                // disabled the prompt.
                if (NotificationService.MainForm.UserMetadataRepository.Get().DisableJobInstructionsPrompt == false)
                {
                    if (!string.IsNullOrEmpty(_jobInstructions) ||
                        !string.IsNullOrEmpty(_customerInstructions) ||
                        !string.IsNullOrEmpty(_groupInstructions))
                    {
                        NotificationService.MainForm.BeginInvoke(async () => await Utility.PlayNotification(NotificationType.JobInstructions));
                    }
                }

                // Typist and proofreader comments are merged into one box in the histories' order,
                // each prefixed with the author's role.
                foreach (var history in histories.Where(x =>
                             x.HistoryType == DataAccess.SqLite.HistoryType.TypistJobComments ||
                             x.HistoryType == DataAccess.SqLite.HistoryType.ProofreaderJobComments))
                {
                    if (history.HistoryType == DataAccess.SqLite.HistoryType.TypistJobComments)
                    {
                        _proofreaderCommentsInstructions += "• TYPIST: " + history.Note + "\n";
                    }
                    else if (history.HistoryType == DataAccess.SqLite.HistoryType.ProofreaderJobComments)
                    {
                        _proofreaderCommentsInstructions += "• PROOFREADER: " + history.Note + "\n";
                    }
                }

                #endregion

                #region proofing

                List<ViewModels.TypistJobRecordFullViewModel> typistJobRecords =
                    await NotificationService.ApiService.GetTypistJobRecords();
                // The proofing range starts at the last proofed position. It ends at the last
                // typed position, or the full job length when that position is 0. For example,
                // proofed 120, typed 0 and length 600 gives `00:02:00` to `00:10:00`.
                if (Utility.JobRequiredProofing(typistJobRecords, NotificationService))
                {
                    this._showProofing = true;
                    TimeSpan proofingStart =
                        TimeSpan.FromSeconds(NotificationService.MainForm.Job.LastAudioPositionProofedInSecs);
                    TimeSpan proofingEnd = TimeSpan.FromSeconds(
                        NotificationService.MainForm.Job.LastAudioPositionTypedInSecs != 0
                            ? NotificationService.MainForm.Job.LastAudioPositionTypedInSecs
                            : NotificationService.MainForm.Job.JobLengthInSecs);
                    this._proofingStartTime = proofingStart.ToString(@"hh\:mm\:ss");
                    this._proofingEndTime = proofingEnd.ToString(@"hh\:mm\:ss");
                    this._proofingMessage = "You are proofing a " + this._category + " job.";
                }

                // Document history is built only for users who see the rating tab or are tier 2.
                // For tier 2 every record is labelled "PR" regardless of that record's own proof
                // flag.
                if (Utility.ShowRatingTab(NotificationService) ||
                    NotificationService.MainForm.Typist.TypistTierId == 2)
                {
                    foreach (var jobRecord in typistJobRecords)
                    {
                        // `GetTypistCategory` makes one `GetJobTypes` API call per record, awaited
                        // one after another, plus one more for the current typist below.
                        string typistCategory = await GetTypistCategory(jobRecord.TypistId);
                        string position = jobRecord.TypistCanProof ||
                                          NotificationService.MainForm.Typist.TypistTierId == 2
                            ? "PR"
                            : "Typist";
                        string isYouMessage = NotificationService.MainForm.Typist.Id == jobRecord.TypistId
                            ? " -> This is you"
                            : "";
                        string display = $"{position}({typistCategory}) {isYouMessage}";
                        _documentHistory.Add(display);
                    }

                    string currentTypistCategory =
                        await GetTypistCategory(NotificationService.MainForm.Typist.Id);
                    string currentPosition =
                        NotificationService.MainForm.Typist.CanProof ? "PR" : "Typist";
                    string wordCountMessage = "";
                    // With no records the message stays empty, avoiding `Max` on an empty
                    // sequence, which would throw.
                    if (typistJobRecords.Any())
                    {
                        if (typistJobRecords.Any(x =>
                                x.JobSubmitType == DataAccess.SqLite.JobSubmitType.RejectToTyping))
                        {
                            //we reject before, so i have to limit how many word count i have to show
                            int recentIndex = typistJobRecords.FindLastIndex(x =>
                                x.JobSubmitType == DataAccess.SqLite.JobSubmitType.RejectToTyping);
                            // The slice runs from the last reject record to the end, including
                            // that record. For example, word counts [500, Reject 800, 300] give
                            // index 1 and a maximum of 800.
                            List<ViewModels.TypistJobRecordFullViewModel> recentSubmit = [];
                            for (int i = recentIndex; i < typistJobRecords.Count; i++)
                            {
                                recentSubmit.Add(typistJobRecords[i]);
                            }

                            wordCountMessage =
                                $"Previous job word count: {recentSubmit.Max(x => x.TotalSubmittedWords)}";
                        }
                        else
                        {
                            wordCountMessage =
                                $"Previous job word count: {typistJobRecords.Max(x => x.TotalSubmittedWords)}";
                        }
                    }

                    // This summary line is always appended last, even when the loop above already
                    // listed the current typist.
                    string typistDisplay =
                        $"{currentPosition}({currentTypistCategory}) -> This is you. {wordCountMessage}";
                    _documentHistory.Add(typistDisplay);
                }

                #endregion

                #region tickets

                // Replaces the list cleared at the top of the method, so the Tickets card reflects
                // only this job.
                _tickets = await NotificationService.ApiService.GetJobTickets();

                #endregion
            }

            StateHasChanged();
        }

        /// <summary>
        /// Maps the typist's job type ids to one label. Later checks override earlier ones, so
        /// Spanish beats Legal and Legal beats General. For example, ids {1, 3} give "Legal", and
        /// ids outside the listed groups give an empty string.
        /// </summary>
        private async Task<string> GetTypistCategory(int typistId)
        {
            IEnumerable<int> typistCategoryIds =
                (await NotificationService.ApiService.GetJobTypes(typistId)).Select(x => x.Id);
            bool isGeneral = typistCategoryIds.Any(x => x is 1 or 2 or 6 or 7 or 8);
            bool isLegal = typistCategoryIds.Any(x => x is 3 or 4);
            bool isSpanish = typistCategoryIds.Any(x => x == 5);
            string categoryString = "";
            if (isGeneral)
                categoryString = "General";
            if (isLegal)
                categoryString = "Legal";
            if (isSpanish)
                categoryString = "Spanish";

            return categoryString;
        }

        /// <summary>
        /// Detaching the handler stops the service from invoking `OnUpdate` on a component that has
        /// been removed from the page.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.NotificationService.OnJobUpdate -= this.OnUpdate;
        }
    }
}

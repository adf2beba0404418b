/*
 * Renders a job submission panel as a Blazor component inside a Windows Forms host, which is why
 * it uses MessageBox, Clipboard and RichTextBox. Its state is shared with the host through
 * NotificationService: MainForm holds the loaded Job or TypistTrainingJob, and which one is set
 * decides every branch that follows. OnParametersSetAsync subscribes to host events and calls
 * OnJobUpdate, which resets the form and loads lists from the API. OnSubmitButtonClicked prepares
 * the modal's end time, stream type and allowed statuses. OnSubmitJobButtonClicked then validates,
 * uploads the saved document and any JSON side files to Azure blob containers, and posts a view
 * model through ApiService.
 */
using DevExpress.XtraRichEdit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using EvvoTia.Models;
using EvvoTia.Services;
using EvvoTia.ViewModels;

namespace EvvoTia.Pages
{
    /// <summary>
    /// Implements IDisposable so that the three NotificationService subscriptions added in
    /// OnParametersSetAsync are removed when the component is torn down. Almost every method
    /// dereferences NotificationService.MainForm, so the parameter must be supplied before the
    /// first parameter set and render.
    /// </summary>
    public class JobSubmission : ComponentBase, IDisposable
    {
        /// <summary>
        /// Shared hub with the host form. It provides MainForm, both rich edit controls,
        /// ApiService, the audio-position and stream-type delegates, and the events this component
        /// subscribes to.
        /// </summary>
        [Parameter]
        public NotificationService NotificationService { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Bound to the proofreader comments textarea. It is returned to the host through
        /// GetCommentsForProofreader, reset to empty by OnJobUpdate, and refilled from unsubmitted
        /// local metadata.
        /// </summary>
        private string _commentsForProofreader = "";
        private string _customFilename;
        private string _additionalEmail;
        /// <summary>
        /// Seeded by OnJobUpdate from the training job or the job type, then editable. When set on
        /// a spell check, proof or edit job, OnSubmitButtonClicked may restrict submission to
        /// Partial.
        /// </summary>
        private bool _isGroupConversation;
        /// <summary>
        /// Sent as ProofRequired. OnJobUpdate sets its default through Utility.JobRequiredProofing.
        /// The checkbox that edits it renders only when _showJobRequiredProofing is true.
        /// </summary>
        private bool _jobRequiredProofing;
        private bool _showJobRequiredProofing;
        /// <summary>
        /// Null means no status radio has been chosen. Both submit handlers refuse to continue
        /// while it is null. OnJobUpdate clears it, and so does the partial-only restriction.
        /// </summary>
        private JobSubmitType? _jobSubmitType;
        /// <summary>
        /// Activity lists fetched from ApiService by RefreshUsedTemplates. Each row's checkbox is
        /// checked when its Id is in the matching selected-ids list.
        /// </summary>
        private List<TrainingJobTemplateActivityFullViewModel> _trainingJobTemplateActivities = new List<TrainingJobTemplateActivityFullViewModel>();
        private List<JobTemplateActivityFullViewModel> _jobTemplateActivities = new List<JobTemplateActivityFullViewModel>();
        private List<TypistFeedbackFullViewModel> _typistFeedbacks = new List<TypistFeedbackFullViewModel>();
        private List<TypistRejectReasonFullViewModel> _typistRejectReasons = new List<TypistRejectReasonFullViewModel>();

        /// <summary>
        /// Acts as a busy flag. While false, the page shows a spinner and a disabled Submit button.
        /// Every exit path of the submit flow sets it back to true.
        /// </summary>
        private bool _showSubmitButton = true;
        /// <summary>
        /// Audio position in whole seconds. OnSubmitButtonClicked fills it to build _endTimeString,
        /// and HandleSubmittingJob sets it again from the live position or the job length.
        /// </summary>
        private int _lastAudioPositionTypedInSecs = 0;
        /// <summary>
        /// Start of the typing range shown read-only in the Partial card. It is non-zero only when
        /// a partial job assigned to a typist is resumed.
        /// </summary>
        private int _typingPositionStartTimeInSecs = 0;
        /// <summary>
        /// Editable hh:mm:ss end of the typing range. HandleSubmittingJob parses it with
        /// TimeSpan.TryParse, and its seconds become the submitted LastAudioPositionTypedInSecs.
        /// </summary>
        private string _endTimeString;
        private bool _showRejectToTyping;
        private bool _showRateTypist;
        private bool _rejectToTyping;
        private int _typistRating;
        /// <summary>
        /// Blob container names used by the upload helpers: training documents, customer documents,
        /// proof ratings, audio maps and transcripts.
        /// </summary>
        private string _trainingJobContainerName = "typisttrainingjobs";
        private string _customerJobContainerName = "customerjobdocument";
        private string _typistRatingsContainerName = "typistratings";
        private string _audioMapsContainerName = "audiomaps";
        private string _aiTranscriptContainerName = "aitranscripts";
        /// <summary>
        /// Reported in Job Details and sent with the job. OnJobUpdate resets it to Normal, and
        /// OnSubmitButtonClicked sets it for jobs from page length or from the host delegate.
        /// </summary>
        private JobStreamType _jobStreamType = JobStreamType.Normal;
        /// <summary>
        /// When true, the modal offers only the Partial radio. Only OnSubmitButtonClicked sets it,
        /// and OnJobUpdate clears it.
        /// </summary>
        private bool _onlyAllowPartialJobSubmit;
        /// <summary>
        /// Ids ticked in the tables. The checkbox handlers keep each list free of duplicates, and
        /// OnJobUpdate clears all four lists.
        /// </summary>
        private List<int> _selectedFeedbackIds = new List<int>();
        private List<int> _selectedRejectReasonIds = new List<int>();
        private List<int> _selectedTrainingJobActivityIds = new List<int>();
        private List<int> _selectedJobActivityIds = new List<int>();
        private string _rejectToTypistReason;

        /// <summary>
        /// One-shot warning flags. Each warning shows once per loaded job and then sets its flag
        /// false, so pressing submit again skips it. OnJobUpdate turns all three back on.
        /// </summary>
        private bool _showRateTypistWarning = true;
        private bool _showAudioNotFinishedWarning = true;
        private bool _showGrammerCheckWarning = true;

        private enum WordFormat
        {
            Default,
            WordDoc,
            WordPerfect,
            Text,
            WordDocx
        }

        /// <summary>
        /// Builds the markup by hand with constant sequence numbers tied to source position, which
        /// lets the renderer diff efficiently. Loops reuse the same numbers per row by design.
        /// Every OpenElement must be matched by a CloseElement in the same branch, or the tree
        /// nesting breaks. Attributes must be added right after OpenElement, before any child
        /// content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // <div class="container-fluid">
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "container-fluid");
            // Shows the spinner while a submission is in progress, that is, while
            // _showSubmitButton is false.
            if (!_showSubmitButton)
            {
                __builder.AddMarkupContent(2, @"<div class=""d-flex justify-content-center mb-3""><div class=""spinner-border text-success""></div></div>");
            }

            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "row");
            if (_showSubmitButton)
            {
                __builder.OpenElement(5, "button");
                __builder.AddAttribute(6, "type", "button");
                __builder.AddAttribute(7, "class", "btn btn-primary");
                __builder.AddAttribute(8, "data-toggle", "modal");
                __builder.AddAttribute(9, "data-target", "#jobSubmitModal");
                // The Bootstrap data-toggle and data-target attributes open the modal on the
                // client. The same click also runs OnSubmitButtonClicked, which fills the end
                // time, stream type and allowed statuses shown inside it.
                __builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnSubmitButtonClicked));
                __builder.AddContent(11, "Submit");
                __builder.CloseElement();
            }
            else
            {
                __builder.AddMarkupContent(12, "<button type=\"button\" class=\"btn btn-primary\" disabled>Submit</button>");
            }
            __builder.CloseElement();

            __builder.AddMarkupContent(13, "\r\n    ");
            __builder.OpenElement(14, "div");
            __builder.AddAttribute(15, "class", "row mt-2");

            __builder.OpenElement(16, "div");
            __builder.AddAttribute(17, "class", "card col-4");
            __builder.AddMarkupContent(18, "<div class=\"card-header\"><b>Job Properties</b></div>\r\n            ");
            __builder.OpenElement(19, "div");
            __builder.AddAttribute(20, "class", "card-body");

            __builder.OpenElement(21, "div");
            __builder.AddAttribute(22, "class", "mt-2");
            __builder.AddMarkupContent(23, "<label><b>Custom Filename:</b></label>\r\n                    ");
            __builder.OpenElement(24, "input");
            __builder.AddAttribute(25, "type", "text");
            __builder.AddAttribute(26, "class", "form-control");
            // On mousedown, before a paste can happen, any RTF on the clipboard is replaced with
            // plain text, so formatting never lands in the field.
            __builder.AddAttribute(27, "onmousedown", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ConvertClipboardRtfToNormalText));
            __builder.AddAttribute(28, "value", BindConverter.FormatValue(_customFilename));
            // The oninput binder updates _customFilename on every keystroke, so Job Details in the
            // modal shows it live. Additional Email uses onchange and updates only when the field
            // loses focus.
            __builder.AddAttribute(29, "oninput", EventCallback.Factory.CreateBinder(this, __value => _customFilename = __value, _customFilename));
            __builder.SetUpdatesAttributeName("value");
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.AddMarkupContent(30, "\r\n\r\n                ");
            __builder.OpenElement(31, "div");
            __builder.AddAttribute(32, "class", "mt-2");
            __builder.AddMarkupContent(33, "<label><b>Additional Email:</b></label>\r\n                    ");
            __builder.OpenElement(34, "input");
            __builder.AddAttribute(35, "type", "email");
            __builder.AddAttribute(36, "class", "form-control");
            __builder.AddAttribute(37, "value", BindConverter.FormatValue(_additionalEmail));
            __builder.AddAttribute(38, "onchange", EventCallback.Factory.CreateBinder(this, __value => _additionalEmail = __value, _additionalEmail));
            __builder.SetUpdatesAttributeName("value");
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.AddMarkupContent(39, "\r\n\r\n                ");
            __builder.OpenElement(40, "div");
            __builder.AddAttribute(41, "class", "form-check mt-2");
            __builder.OpenElement(42, "label");
            __builder.AddAttribute(43, "class", "form-check-label");
            __builder.OpenElement(44, "input");
            __builder.AddAttribute(45, "class", "form-check-input");
            __builder.AddAttribute(46, "type", "checkbox");
            // Two-way binds the group conversation flag. Job Details shows it as "Yes" or "No",
            // and OnSubmitButtonClicked reads it.
            __builder.AddAttribute(47, "checked", BindConverter.FormatValue(_isGroupConversation));
            __builder.AddAttribute(48, "onchange", EventCallback.Factory.CreateBinder(this, __value => _isGroupConversation = __value, _isGroupConversation));
            __builder.SetUpdatesAttributeName("checked");
            __builder.CloseElement();
            __builder.AddMarkupContent(49, " Group Conversation\r\n                    ");
            __builder.CloseElement();
            __builder.CloseElement();

            // OnJobUpdate shows this checkbox only for partial jobs or jobs assigned to a
            // proofreader. Otherwise _jobRequiredProofing keeps its computed default.
            if (_showJobRequiredProofing)
            {
                __builder.OpenElement(50, "div");
                __builder.AddAttribute(51, "class", "form-check mt-2");
                __builder.OpenElement(52, "label");
                __builder.AddAttribute(53, "class", "form-check-label");
                __builder.OpenElement(54, "input");
                __builder.AddAttribute(55, "class", "form-check-input");
                __builder.AddAttribute(56, "type", "checkbox");
                __builder.AddAttribute(57, "checked", BindConverter.FormatValue(_jobRequiredProofing));
                __builder.AddAttribute(58, "onchange", EventCallback.Factory.CreateBinder(this, __value => _jobRequiredProofing = __value, _jobRequiredProofing));
                __builder.SetUpdatesAttributeName("checked");
                __builder.CloseElement();
                __builder.AddMarkupContent(59, " Job Required Proofing\r\n                        ");
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.AddMarkupContent(60, "\r\n        ");
            __builder.OpenElement(61, "div");
            __builder.AddAttribute(62, "class", "col-8");
            __builder.OpenElement(63, "div");
            __builder.AddAttribute(64, "class", "row");
            __builder.OpenElement(65, "textarea");
            __builder.AddAttribute(66, "class", "form-control");
            __builder.AddAttribute(67, "rows", "5");
            // The 4000-character limit is enforced only by the browser. The C# side stores
            // whatever value the binder delivers.
            __builder.AddAttribute(68, "maxlength", "4000");
            __builder.AddAttribute(69, "placeholder", "Comments for proofreader");
            __builder.AddAttribute(70, "onmousedown", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ConvertClipboardRtfToNormalText));
            __builder.AddAttribute(71, "value", BindConverter.FormatValue(_commentsForProofreader));
            __builder.AddAttribute(72, "oninput", EventCallback.Factory.CreateBinder(this, __value => _commentsForProofreader = __value, _commentsForProofreader));
            __builder.SetUpdatesAttributeName("value");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();

            //     <div class="row mt-2">
            __builder.AddMarkupContent(73, "\r\n    ");
            __builder.OpenElement(74, "div");
            __builder.AddAttribute(75, "class", "row mt-2");
            __builder.AddMarkupContent(76, "<p><b>Templates Used</b></p>\r\n        ");
            __builder.OpenElement(77, "table");
            __builder.AddAttribute(78, "class", "table table-bordered table-sm");
            __builder.AddMarkupContent(79, "<thead class=\"thead-dark\"><tr><th></th>\r\n                    <th>Description</th></tr></thead>\r\n            ");
            __builder.OpenElement(80, "tbody");
            // Training activities come first in the Templates Used table, followed by job
            // activities. Both kinds render the same checkbox and description row.
            foreach (var activity in _trainingJobTemplateActivities)
            {
                bool isChecked = false;
                if (_selectedTrainingJobActivityIds.Contains(activity.Id))
                {
                    isChecked = true;
                }
                __builder.OpenElement(81, "tr");
                __builder.OpenElement(82, "td");
                __builder.OpenElement(83, "div");
                __builder.AddAttribute(84, "class", "form-check");
                __builder.OpenElement(85, "label");
                __builder.AddAttribute(86, "class", "form-check-label");
                __builder.OpenElement(87, "input");
                __builder.AddAttribute(88, "type", "checkbox");
                __builder.AddAttribute(89, "checked", isChecked);
                // Each lambda captures its own loop variable, so every checkbox reports the Id of
                // its own row to the handler.
                __builder.AddAttribute(90, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnTrainingJobTemplateUsedChecked(activity.Id, e.Value)));
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(91, "\r\n                        ");
                __builder.OpenElement(92, "td");
                // Prefers the job Template's description, then the training template's. An
                // activity with neither gets an empty cell.
                if (activity.Template != null)
                {
                    __builder.AddContent(93, activity.Template.Description);
                }
                else if (activity.TrainingJobTemplate != null)
                {
                    __builder.AddContent(94, activity.TrainingJobTemplate.Description);
                }
                __builder.CloseElement();
                __builder.CloseElement();
            }
            foreach (var activity in _jobTemplateActivities)
            {
                bool isChecked = false;
                if (_selectedJobActivityIds.Contains(activity.Id))
                {
                    isChecked = true;
                }
                __builder.OpenElement(95, "tr");
                __builder.OpenElement(96, "td");
                __builder.OpenElement(97, "div");
                __builder.AddAttribute(98, "class", "form-check");
                __builder.OpenElement(99, "label");
                __builder.AddAttribute(100, "class", "form-check-label");
                __builder.OpenElement(101, "input");
                __builder.AddAttribute(102, "type", "checkbox");
                __builder.AddAttribute(103, "checked", isChecked);
                __builder.AddAttribute(104, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnJobTemplateUsedChecked(activity.Id, e.Value)));
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(105, "\r\n                        ");
                __builder.OpenElement(106, "td");
                // Job activities are assumed to always carry a Template; a null Template would
                // throw here during rendering.
                __builder.AddContent(107, activity.Template.Description);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.AddMarkupContent(108, "\r\n\r\n    ");
            __builder.OpenElement(109, "div");
            __builder.AddAttribute(110, "class", "row mt-2");
            __builder.AddMarkupContent(111, "<p><b>Customer Feedback</b></p>\r\n        ");
            __builder.OpenElement(112, "table");
            __builder.AddAttribute(113, "class", "table table-bordered table-sm");
            __builder.AddMarkupContent(114, "<thead class=\"thead-dark\"><tr><th></th>\r\n                    <th>Description</th></tr></thead>\r\n            ");
            __builder.OpenElement(115, "tbody");
            // Feedback rows use feedback.Note as their description. Ticked ids are later sent
            // unchanged as TypistFeedbackIds.
            foreach (var feedback in _typistFeedbacks)
            {
                bool isChecked = false;
                if (_selectedFeedbackIds.Contains(feedback.Id))
                {
                    isChecked = true;
                }
                __builder.OpenElement(116, "tr");
                __builder.OpenElement(117, "td");
                __builder.OpenElement(118, "div");
                __builder.AddAttribute(119, "class", "form-check");
                __builder.OpenElement(120, "label");
                __builder.AddAttribute(121, "class", "form-check-label");
                __builder.OpenElement(122, "input");
                __builder.AddAttribute(123, "type", "checkbox");
                __builder.AddAttribute(124, "checked", isChecked);
                __builder.AddAttribute(125, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnFeedbackChecked(feedback.Id, e.Value)));
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(126, "\r\n                        ");
                __builder.OpenElement(127, "td");
                __builder.AddContent(128, feedback.Note);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.AddMarkupContent(129, "\r\n");
            __builder.OpenElement(130, "div");
            // The id must stay "jobSubmitModal" to match the data-target on the Submit button.
            __builder.AddAttribute(131, "class", "modal");
            __builder.AddAttribute(132, "id", "jobSubmitModal");
            __builder.OpenElement(133, "div");
            __builder.AddAttribute(134, "class", "modal-dialog modal-xl modal-dialog-scrollable");
            __builder.OpenElement(135, "div");
            __builder.AddAttribute(136, "class", "modal-content");
            __builder.AddMarkupContent(137, "<div class=\"modal-header\"><h4 class=\"modal-title\">Job Submit</h4>\r\n                <button type=\"button\" class=\"close\" data-dismiss=\"modal\">&times;</button></div>\r\n            ");
            __builder.OpenElement(138, "div");
            __builder.AddAttribute(139, "class", "modal-body");

            __builder.OpenElement(140, "div");
            __builder.AddAttribute(141, "class", "card");
            __builder.AddMarkupContent(142, "<div class=\"card-header\"><b>Choose Status</b></div>\r\n                    ");
            __builder.OpenElement(143, "div");
            __builder.AddAttribute(144, "class", "card-body");
            // Partial-only mode renders a single Partial radio. The full status list below is
            // suppressed.
            if (_onlyAllowPartialJobSubmit)
            {
                __builder.OpenElement(145, "div");
                __builder.AddAttribute(146, "class", "form-check");
                // Each radio is written twice: once with the checked attribute and once without,
                // chosen from _jobSubmitType. All the radios share the name "statusradio", so the
                // browser keeps one selected, while onclick keeps the component state in step.
                if (_jobSubmitType == JobSubmitType.Partial)
                {
                    __builder.OpenElement(147, "input");
                    __builder.AddAttribute(148, "type", "radio");
                    __builder.AddAttribute(149, "class", "form-check-input");
                    __builder.AddAttribute(150, "name", "statusradio");
                    __builder.AddAttribute(151, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => OnJobSubmitTypeChanged(JobSubmitType.Partial)));
                    __builder.AddAttribute(152, "checked");
                    __builder.CloseElement();
                }
                else
                {
                    __builder.OpenElement(153, "input");
                    __builder.AddAttribute(154, "type", "radio");
                    __builder.AddAttribute(155, "class", "form-check-input");
                    __builder.AddAttribute(156, "name", "statusradio");
                    __builder.AddAttribute(157, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => OnJobSubmitTypeChanged(JobSubmitType.Partial)));
                    __builder.CloseElement();
                }
                __builder.AddMarkupContent(158, "<label class=\"form-check-label\">Partial or Group (Incomplete Job)</label>");
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(159, "div");
                __builder.AddAttribute(160, "class", "form-check");
                if (_jobSubmitType == JobSubmitType.Complete)
                {
                    __builder.OpenElement(161, "input");
                    __builder.AddAttribute(162, "type", "radio");
                    __builder.AddAttribute(163, "class", "form-check-input");
                    __builder.AddAttribute(164, "name", "statusradio");
                    __builder.AddAttribute(165, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => OnJobSubmitTypeChanged(JobSubmitType.Complete)));
                    __builder.AddAttribute(166, "checked");
                    __builder.CloseElement();
                }
                else
                {
                    __builder.OpenElement(167, "input");
                    __builder.AddAttribute(168, "type", "radio");
                    __builder.AddAttribute(169, "class", "form-check-input");
                    __builder.AddAttribute(170, "name", "statusradio");
                    __builder.AddAttribute(171, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => OnJobSubmitTypeChanged(JobSubmitType.Complete)));
                    __builder.CloseElement();
                }
                __builder.AddMarkupContent(172, "<label class=\"form-check-label\">Complete, Ready For Client</label>");
                __builder.CloseElement();

                // Partial, No Audio and Reject are offered only for a training job, or for a job
                // whose TypistAuditId is null. Otherwise Complete is the only choice.
                if (NotificationService.MainForm.TypistTrainingJob != null
                    || (NotificationService.MainForm.Job != null && NotificationService.MainForm.Job.TypistAuditId == null))
                {
                    __builder.OpenElement(173, "div");
                    __builder.AddAttribute(174, "class", "form-check");
                    if (_jobSubmitType == JobSubmitType.Partial)
                    {
                        __builder.OpenElement(175, "input");
                        __builder.AddAttribute(176, "type", "radio");
                        __builder.AddAttribute(177, "class", "form-check-input");
                        __builder.AddAttribute(178, "name", "statusradio");
                        __builder.AddAttribute(179, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => OnJobSubmitTypeChanged(JobSubmitType.Partial)));
                        __builder.AddAttribute(180, "checked");
                        __builder.CloseElement();
                    }
                    else
                    {
                        __builder.OpenElement(181, "input");
                        __builder.AddAttribute(182, "type", "radio");
                        __builder.AddAttribute(183, "class", "form-check-input");
                        __builder.AddAttribute(184, "name", "statusradio");
                        __builder.AddAttribute(185, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => OnJobSubmitTypeChanged(JobSubmitType.Partial)));
                        __builder.CloseElement();
                    }
                    __builder.AddMarkupContent(186, "<label class=\"form-check-label\">Partial or Group (Incomplete Job)</label>");
                    __builder.CloseElement();

                    __builder.AddMarkupContent(187, "\r\n                                ");
                    __builder.OpenElement(188, "div");
                    __builder.AddAttribute(189, "class", "form-check");
                    if (_jobSubmitType == JobSubmitType.NoAudio)
                    {
                        __builder.OpenElement(190, "input");
                        __builder.AddAttribute(191, "type", "radio");
                        __builder.AddAttribute(192, "class", "form-check-input");
                        __builder.AddAttribute(193, "name", "statusradio");
                        __builder.AddAttribute(194, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => OnJobSubmitTypeChanged(JobSubmitType.NoAudio)));
                        __builder.AddAttribute(195, "checked");
                        __builder.CloseElement();
                    }
                    else
                    {
                        __builder.OpenElement(196, "input");
                        __builder.AddAttribute(197, "type", "radio");
                        __builder.AddAttribute(198, "class", "form-check-input");
                        __builder.AddAttribute(199, "name", "statusradio");
                        __builder.AddAttribute(200, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => OnJobSubmitTypeChanged(JobSubmitType.NoAudio)));
                        __builder.CloseElement();
                    }
                    __builder.AddMarkupContent(201, "<label class=\"form-check-label\">No Audio (ONLY with Help Desk's permission)</label>");
                    __builder.CloseElement();

                    __builder.AddMarkupContent(202, "\r\n                                ");
                    __builder.OpenElement(203, "div");
                    __builder.AddAttribute(204, "class", "form-check");
                    if (_jobSubmitType == JobSubmitType.RejectToClient)
                    {
                        __builder.OpenElement(205, "input");
                        __builder.AddAttribute(206, "type", "radio");
                        __builder.AddAttribute(207, "class", "form-check-input");
                        __builder.AddAttribute(208, "name", "statusradio");
                        __builder.AddAttribute(209, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => OnJobSubmitTypeChanged(JobSubmitType.RejectToClient)));
                        __builder.AddAttribute(210, "checked");
                        __builder.CloseElement();
                    }
                    else
                    {
                        __builder.OpenElement(211, "input");
                        __builder.AddAttribute(212, "type", "radio");
                        __builder.AddAttribute(213, "class", "form-check-input");
                        __builder.AddAttribute(214, "name", "statusradio");
                        __builder.AddAttribute(215, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => OnJobSubmitTypeChanged(JobSubmitType.RejectToClient)));
                        __builder.CloseElement();
                    }
                    __builder.AddMarkupContent(216, "<label class=\"form-check-label\">Reject (ONLY with Help Desk's permission)</label>");
                    __builder.CloseElement();
                }
            }
            __builder.CloseElement();
            __builder.CloseElement();

            // Derived display values. For example, _typingPositionStartTimeInSecs = 3725 formats
            // as "01:02:05". Because "hh" is the hours component, whole days are dropped, so 90000
            // seconds shows "01:00:00".
            string groupConversationText = _isGroupConversation ? "Yes" : "No";
            string startTimeString = TimeSpan.FromSeconds(_typingPositionStartTimeInSecs).ToString("hh\\:mm\\:ss");

            if (_jobSubmitType == JobSubmitType.Partial)
            {
                __builder.OpenElement(217, "div");
                __builder.AddAttribute(218, "class", "card");
                __builder.AddMarkupContent(219, "<div class=\"card-header\"><b>Partial Information</b></div>\r\n                        ");
                __builder.OpenElement(220, "div");
                __builder.AddAttribute(221, "class", "card-body");
                __builder.OpenElement(222, "div");
                __builder.AddAttribute(223, "class", "row");
                __builder.AddMarkupContent(224, "<div class=\"col\">Typing Position Start:</div>\r\n                                ");
                __builder.OpenElement(225, "div");
                __builder.AddAttribute(226, "class", "col");
                __builder.OpenElement(227, "input");
                __builder.AddAttribute(228, "class", "form-control");
                // The start input is disabled and display-only. Its binder writes to a local
                // variable that is rebuilt on every render.
                __builder.AddAttribute(229, "disabled");
                __builder.AddAttribute(230, "value", BindConverter.FormatValue(startTimeString));
                __builder.AddAttribute(231, "onchange", EventCallback.Factory.CreateBinder(this, __value => startTimeString = __value, startTimeString));
                __builder.SetUpdatesAttributeName("value");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(232, "\r\n                            ");
                __builder.OpenElement(233, "div");
                __builder.AddAttribute(234, "class", "row");
                __builder.AddMarkupContent(235, "<div class=\"col\">Typing Position End:</div>\r\n                                ");
                __builder.OpenElement(236, "div");
                __builder.AddAttribute(237, "class", "col");
                __builder.OpenElement(238, "input");
                __builder.AddAttribute(239, "class", "form-control");
                // The user may edit the end time prefilled by OnSubmitButtonClicked. The text is
                // validated only at submit time.
                __builder.AddAttribute(240, "value", BindConverter.FormatValue(_endTimeString));
                __builder.AddAttribute(241, "onchange", EventCallback.Factory.CreateBinder(this, __value => _endTimeString = __value, _endTimeString));
                __builder.SetUpdatesAttributeName("value");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }

            if (_jobSubmitType == JobSubmitType.NoAudio)
            {
                // Information card only. The No Audio status itself is sent by HandleSubmittingJob
                // like any other status.
                __builder.AddMarkupContent(242, "<div class=\"card\"><div class=\"card-header\"><b>No Audio</b></div>\r\n                        <div class=\"card-body\">\r\n                            You have indicated this job is a No Audio job.  Is this correct? If so, click the Submit This Job Now button. If not, please press cancel.\r\n                        </div></div>");
            }

            if (_jobSubmitType == JobSubmitType.RejectToClient)
            {
                // The typing rejection option appears only when the rating tab is shown or the job
                // is partial. Ticking it turns RejectToClient into RejectToTyping at submit.
                if (_showRejectToTyping)
                {
                    __builder.OpenElement(243, "div");
                    __builder.AddAttribute(244, "class", "card");
                    __builder.AddMarkupContent(245, "<div class=\"card-header\"><b>Reject To Typing</b></div>\r\n                            ");
                    __builder.OpenElement(246, "div");
                    __builder.AddAttribute(247, "class", "card-body");
                    __builder.OpenElement(248, "div");
                    __builder.AddAttribute(249, "class", "form-check");
                    __builder.OpenElement(250, "label");
                    __builder.AddAttribute(251, "class", "form-check-label");
                    __builder.OpenElement(252, "input");
                    __builder.AddAttribute(253, "type", "checkbox");
                    __builder.AddAttribute(254, "checked", BindConverter.FormatValue(_rejectToTyping));
                    __builder.AddAttribute(255, "onchange", EventCallback.Factory.CreateBinder(this, __value => _rejectToTyping = __value, _rejectToTyping));
                    __builder.SetUpdatesAttributeName("checked");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(256, " Poor typist work; send back to typing\r\n                                    ");
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(257, "\r\n                                ");
                    __builder.OpenElement(258, "div");
                    __builder.AddAttribute(259, "class", "form-group");
                    __builder.AddMarkupContent(260, "<label for=\"comment\">Reason:</label>\r\n                                    ");
                    __builder.OpenElement(261, "textarea");
                    __builder.AddAttribute(262, "class", "form-control");
                    __builder.AddAttribute(263, "rows", "2");
                    // The rejection reason is limited to 512 characters in the browser.
                    // HandleSubmittingJob also requires it to be non-empty when rejecting to
                    // typing.
                    __builder.AddAttribute(264, "maxlength", "512");
                    __builder.AddAttribute(265, "value", BindConverter.FormatValue(_rejectToTypistReason));
                    __builder.AddAttribute(266, "onchange", EventCallback.Factory.CreateBinder(this, __value => _rejectToTypistReason = __value, _rejectToTypistReason));
                    __builder.SetUpdatesAttributeName("value");
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                __builder.OpenElement(267, "div");
                __builder.AddAttribute(268, "class", "card");
                __builder.AddMarkupContent(269, "<div class=\"card-header\"><b>Reject To Client</b></div>\r\n                        ");
                __builder.OpenElement(270, "div");
                __builder.AddAttribute(271, "class", "card-body");
                __builder.OpenElement(272, "table");
                __builder.AddAttribute(273, "class", "table table-bordered table-sm");
                __builder.AddMarkupContent(274, "<thead class=\"thead-dark\"><tr><th></th>\r\n                                        <th>Description</th></tr></thead>\r\n                                ");
                __builder.OpenElement(275, "tbody");
                // Rows of client reject reasons. Ticked ids are sent as TypistRejectReasonsIds
                // whatever the status, since the list is sent on every job submission.
                foreach (var rejectReason in _typistRejectReasons)
                {
                    bool isChecked = false;
                    if (_selectedRejectReasonIds.Contains(rejectReason.Id))
                    {
                        isChecked = true;
                    }
                    __builder.OpenElement(276, "tr");
                    __builder.OpenElement(277, "td");
                    __builder.OpenElement(278, "div");
                    __builder.AddAttribute(279, "class", "form-check");
                    __builder.OpenElement(280, "label");
                    __builder.AddAttribute(281, "class", "form-check-label");
                    __builder.OpenElement(282, "input");
                    __builder.AddAttribute(283, "type", "checkbox");
                    __builder.AddAttribute(284, "checked", isChecked);
                    __builder.AddAttribute(285, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnRejectReasonChecked(rejectReason.Id, e.Value)));
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(286, "\r\n                                            ");
                    __builder.OpenElement(287, "td");
                    __builder.AddContent(288, rejectReason.Note);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }

            // The rating card appears only when OnSubmitButtonClicked found the rating tab shown
            // for a job.
            if (_showRateTypist)
            {
                __builder.OpenElement(289, "div");
                __builder.AddAttribute(290, "class", "card");
                __builder.AddMarkupContent(291, "<div class=\"card-header\"><b>Rate Typist</b></div>\r\n                        ");
                __builder.OpenElement(292, "div");
                __builder.AddAttribute(293, "class", "card-body");
                __builder.OpenElement(294, "select");
                __builder.AddAttribute(295, "class", "form-control");
                __builder.AddAttribute(296, "style", "width: 300px;");
                // The int binder parses the selected option's value: 0 means not rated and 1 to 5
                // is the score. A rating of 0 with proofing required triggers the one-time
                // warning.
                __builder.AddAttribute(297, "value", BindConverter.FormatValue(_typistRating));
                __builder.AddAttribute(298, "onchange", EventCallback.Factory.CreateBinder(this, __value => _typistRating = __value, _typistRating));
                __builder.SetUpdatesAttributeName("value");
                __builder.OpenElement(299, "option");
                __builder.AddAttribute(300, "value", "0");
                __builder.AddAttribute(301, "selected");
                __builder.AddContent(302, "N/A - Do not rate");
                __builder.CloseElement();
                __builder.AddMarkupContent(303, "\r\n                                ");
                __builder.OpenElement(304, "option");
                __builder.AddAttribute(305, "value", "1");
                __builder.AddContent(306, "1 - Poor");
                __builder.CloseElement();
                __builder.AddMarkupContent(307, "\r\n                                ");
                __builder.OpenElement(308, "option");
                __builder.AddAttribute(309, "value", "2");
                __builder.AddContent(310, "2");
                __builder.CloseElement();
                __builder.AddMarkupContent(311, "\r\n                                ");
                __builder.OpenElement(312, "option");
                __builder.AddAttribute(313, "value", "3");
                __builder.AddContent(314, "3 - Average");
                __builder.CloseElement();
                __builder.AddMarkupContent(315, "\r\n                                ");
                __builder.OpenElement(316, "option");
                __builder.AddAttribute(317, "value", "4");
                __builder.AddContent(318, "4");
                __builder.CloseElement();
                __builder.AddMarkupContent(319, "\r\n                                ");
                __builder.OpenElement(320, "option");
                __builder.AddAttribute(321, "value", "5");
                __builder.AddContent(322, "5 - Best");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }

            __builder.OpenElement(323, "div");
            __builder.AddAttribute(324, "class", "card");
            __builder.AddMarkupContent(325, "<div class=\"card-header\"><b>Job Details</b></div>\r\n                    ");
            __builder.OpenElement(326, "div");
            __builder.AddAttribute(327, "class", "card-body");
            __builder.OpenElement(328, "div");
            __builder.AddAttribute(329, "class", "row");
            __builder.AddMarkupContent(330, "<div class=\"col\">Group Conversation:</div>\r\n                            ");
            __builder.OpenElement(331, "div");
            __builder.AddAttribute(332, "class", "col");
            __builder.AddContent(333, groupConversationText);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(334, "\r\n                        ");
            __builder.OpenElement(335, "div");
            __builder.AddAttribute(336, "class", "row");
            __builder.AddMarkupContent(337, "<div class=\"col\">Custom Filename:</div>\r\n                            ");
            __builder.OpenElement(338, "div");
            __builder.AddAttribute(339, "class", "col");
            __builder.AddContent(340, _customFilename);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(341, "\r\n                        ");
            __builder.OpenElement(342, "div");
            __builder.AddAttribute(343, "class", "row");
            __builder.AddMarkupContent(344, "<div class=\"col\">Additional Email:</div>\r\n                            ");
            __builder.OpenElement(345, "div");
            __builder.AddAttribute(346, "class", "col");
            __builder.AddContent(347, _additionalEmail);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(348, "\r\n                        ");
            __builder.OpenElement(349, "div");
            __builder.AddAttribute(350, "class", "row");
            __builder.AddMarkupContent(351, "<div class=\"col\">Audio Stream Used:</div>\r\n                            ");
            __builder.OpenElement(352, "div");
            __builder.AddAttribute(353, "class", "col");
            __builder.AddContent(354, _jobStreamType.ToString());
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(355, "\r\n                        ");
            __builder.OpenElement(356, "div");
            __builder.AddAttribute(357, "class", "row");
            __builder.AddMarkupContent(358, "<div class=\"col\">Actual Word Count:</div>\r\n                            ");
            __builder.OpenElement(359, "div");
            __builder.AddAttribute(360, "class", "col");
            // The word count is recomputed from the rich edit control on every render, so it
            // always reflects the current document.
            __builder.AddContent(361, NotificationService.MainForm.GetActualWordCount(NotificationService.WordRichEditControl));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.AddMarkupContent(362, "\r\n                ");
            __builder.AddMarkupContent(363, "<div class=\"card\"><div class=\"card-header\"><b>Final Submission</b></div>\r\n                    <div class=\"card-body\">\r\n                        Before submitting please ensure you have completed everything under the Job Submission tab. Also make sure you have chosen the correct status above. Do not send a \"Partial\" document as \"Complete\" to a client.\r\n                    </div></div>");
            __builder.CloseElement();

            __builder.AddMarkupContent(364, "\r\n            ");
            __builder.OpenElement(365, "div");
            __builder.AddAttribute(366, "class", "modal-footer");
            __builder.AddMarkupContent(367, "<button type=\"button\" class=\"btn btn-outline-danger\" data-dismiss=\"modal\">Cancel</button>\r\n                ");
            __builder.OpenElement(368, "button");
            __builder.AddAttribute(369, "type", "button");
            __builder.AddAttribute(370, "class", "btn btn-primary");
            __builder.AddAttribute(371, "data-dismiss", "modal");
            // data-dismiss closes the modal while OnSubmitJobButtonClicked runs the actual
            // submission.
            __builder.AddAttribute(372, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnSubmitJobButtonClicked));
            __builder.AddContent(373, "Submit This Job Now");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Entry point for the modal's submit. The busy state is rendered first, the one-time
        /// rating warning is checked, and then the handler for whichever item is loaded runs. On
        /// success it clears that item, marks no document loaded and raises JobUpdate, which resets
        /// this form through OnJobUpdate.
        /// </summary>
        private async Task OnSubmitJobButtonClicked()
        {
            _showSubmitButton = false;
            // StateHasChanged plus the short delay yields so the spinner actually paints before
            // the upload work starts.
            StateHasChanged();
            await Task.Delay(100);
            // Warns once when the rating card is shown, proofing is required and no rating was
            // chosen. The flag is cleared first, so the next submit goes through even with a
            // rating of 0.
            if (_showRateTypist && _showRateTypistWarning && _typistRating == 0 && _jobRequiredProofing)
            {
                _showRateTypistWarning = false;
                MessageBox.Show("You did not rate this typist. If this is on purpose you may resubmit the job and you will not be warned again.");
                _showSubmitButton = true;
                return;
            }

            try
            {
                // A loaded training job takes precedence. The Job branch runs only when no
                // training job is set.
                if (NotificationService.MainForm.TypistTrainingJob != null)
                {
                    if (await HandleSubmittingTrainingJob())
                    {
                        NotificationService.MainForm.TypistTrainingJob = null;
                        NotificationService.MainForm.DocumentLoaded = false;
                        NotificationService.JobUpdate();
                    }
                }
                else if (NotificationService.MainForm.Job != null)
                {
                    if (await HandleSubmittingJob())
                    {
                        NotificationService.MainForm.Job = null;
                        NotificationService.MainForm.DocumentLoaded = false;
                        NotificationService.JobUpdate();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception escaping either handler is reported with the typist's email and
                // shown. The submission counts as failed, and the loaded item stays in place.
                ApplicationInsightsService.TrackException(NotificationService.MainForm.Typist.User.EmailAddress, ex);
                MessageBox.Show(ex.Message, "Error");
            }
            // Restores the button on every path after the try block.
            _showSubmitButton = true;
        }

        /// <summary>
        /// Submits a customer job. Checks run in this order: end-time format, chosen status,
        /// unfinished-audio warning, grammar warning. After that it builds the view model, uploads
        /// the document and side files, calls the API, and marks local metadata as submitted. Each
        /// failure shows a message and returns false, so the caller leaves the job loaded.
        /// </summary>
        private async Task<bool> HandleSubmittingJob()
        {
            TimeSpan typingEndTime;
            // TimeSpan.TryParse accepts "00:10:00" as 600 seconds and rejects "abc". A bare number
            // such as "5" parses as five days.
            if (!TimeSpan.TryParse(_endTimeString, out typingEndTime))
            {
                MessageBox.Show("The typing position end value is in an invalid format.", "Invalid Entry");
                _showSubmitButton = true;
                return false;
            }
            if (_jobSubmitType == null)
            {
                MessageBox.Show("Select a valid job submit status.", "Invalid Entry");
                _showSubmitButton = true;
                return false;
            }
            // Reads the live player position through the host delegate. It is used both for the
            // warning below and for the typed and proofed positions.
            var lastAudioPositionInSecs = await NotificationService.GetAudioPositionInSecs.Invoke();
            // Warns only for Complete jobs with a known length, when the end was not reached and
            // more than 5 seconds remain. For example, length 600 and position 590 leaves 10
            // seconds, so it warns; position 596 leaves 4, so it does not.
            if (!NotificationService.MainForm.ReachedEndOfAudio
                && NotificationService.MainForm.Job.JobLengthInSecs > 0
                && _jobSubmitType.Value == JobSubmitType.Complete
                && _showAudioNotFinishedWarning
                && (NotificationService.MainForm.Job.JobLengthInSecs - lastAudioPositionInSecs) > 5)
            {
                _showAudioNotFinishedWarning = false;
                MessageBox.Show("You're submitting this job as complete but haven't listened to all of the audio. If this is on purpose you may resubmit the job and you will not be warned again.");
                _showSubmitButton = true;
                return false;
            }

            // The grammar warning applies to every status. Like the others, it is shown at most
            // once per loaded job.
            if (!NotificationService.MainForm.Job.GrammarWasChecked && _showGrammerCheckWarning)
            {
                _showGrammerCheckWarning = false;
                MessageBox.Show("You're submitting this job without performing a grammar check. If this is on purpose you may resubmit the job and you will not be warned again.");
                _showSubmitButton = true;
                return false;
            }

            var viewModel = new JobSubmitViewModel();
            viewModel.JobId = NotificationService.MainForm.Job.Id;

            viewModel.JobSubmitType = _jobSubmitType.Value;
            // Ticking "send back to typing" on a client rejection submits RejectToTyping instead
            // of RejectToClient. In that case the reason must be non-empty.
            if (_rejectToTyping && _jobSubmitType.Value == JobSubmitType.RejectToClient)
            {
                if (string.IsNullOrEmpty(_rejectToTypistReason))
                {
                    MessageBox.Show("Please provide a reason for rejection.");
                    _showSubmitButton = true;
                    return false;
                }
                viewModel.JobSubmitType = JobSubmitType.RejectToTyping;
                viewModel.RejectToTypistReason = _rejectToTypistReason;
            }

            viewModel.WordCount = NotificationService.MainForm.GetActualWordCount(NotificationService.WordRichEditControl);
            // When the end of audio was reached, the full job length is used instead of the player
            // position, which may stop slightly short.
            if (NotificationService.MainForm.ReachedEndOfAudio)
            {
                _lastAudioPositionTypedInSecs = NotificationService.MainForm.Job.JobLengthInSecs;
            }
            else
            {
                _lastAudioPositionTypedInSecs = lastAudioPositionInSecs;
            }
            // This assignment is provisional. Further down, the parsed end time replaces it, and
            // completed caption jobs then replace it again with the full length.
            viewModel.LastAudioPositionTypedInSecs = _lastAudioPositionTypedInSecs;
            // A proofed position is sent only for typists who can proof, using the same
            // end-reached rule as the typed position.
            if (NotificationService.MainForm.Typist.CanProof)
            {
                if (NotificationService.MainForm.ReachedEndOfAudio)
                {
                    viewModel.LastAudioPositionProofedInSecs = NotificationService.MainForm.Job.JobLengthInSecs;
                }
                else
                {
                    viewModel.LastAudioPositionProofedInSecs = lastAudioPositionInSecs;
                }
            }
            viewModel.IsGroupConversation = _isGroupConversation;
            viewModel.CommentsForProofreader = _commentsForProofreader;
            viewModel.ProofRequired = _jobRequiredProofing;
            viewModel.AdditionalEmailAddress = _additionalEmail;
            viewModel.CustomFileName = _customFilename;

            // Converts ticked activity ids to their Template ids. First throws if an id no longer
            // appears in _jobTemplateActivities; the ids come from checkboxes rendered from that
            // list.
            foreach (var id in _selectedJobActivityIds)
            {
                var jobTemplateActivity = _jobTemplateActivities.First(x => x.Id == id);
                viewModel.TemplatesUsedIds.Add(jobTemplateActivity.Template.Id);
            }

            // The selected-id lists are passed by reference, not copied.
            viewModel.TypistFeedbackIds = _selectedFeedbackIds;
            viewModel.JobStreamType = _jobStreamType;
            viewModel.TypistRejectReasonsIds = _selectedRejectReasonIds;
            // The edited end time wins over the player position. For example, "00:10:00" sends
            // 600.
            viewModel.LastAudioPositionTypedInSecs = (int)typingEndTime.TotalSeconds;

            // The document is saved as OpenXml bytes. Those bytes are uploaded as
            // "<JobIdentifier>.docx" and later stored in local metadata.
            byte[] wordBytes = NotificationService.WordRichEditControl.SaveDocument(DocumentFormat.OpenXml);
            var customerJobDocument = await UploadStreamToAzure
                (new MemoryStream(wordBytes), NotificationService.MainForm.Job.JobIdentifier + ".docx", _customerJobContainerName);
            if (customerJobDocument == null)
            {
                MessageBox.Show("Unable to upload job document", "Error");
                _showSubmitButton = true;
                return false;
            }
            viewModel.JobFileUploadMetadata = customerJobDocument;

            // The proof rating document and the numeric rating are attached only when the rating
            // tab applies and proofing is required.
            if (Utility.ShowRatingTab(NotificationService) && viewModel.ProofRequired)
            {
                byte[] ratingBytes = NotificationService.RatingsRichEditControl.SaveDocument(DocumentFormat.OpenXml);
                customerJobDocument = await UploadStreamToAzure(new MemoryStream(ratingBytes), "proof_rating.docx", _typistRatingsContainerName);
                if (customerJobDocument == null)
                {
                    MessageBox.Show("Unable to upload proof rating document", "Error");
                    return false;
                }
                viewModel.RatingFileUploadMetadata = customerJobDocument;
                viewModel.TypistRating = _typistRating;
            }

            // The audio map is uploaded only when there is at least one document-position entry.
            // It bundles both position maps into one JSON file.
            if (NotificationService.MainForm.DocumentPositionToAudioPositionInSecsMap.Keys.Count > 0)
            {
                AudioMap audioMap = new AudioMap
                {
                    DocumentPositionToAudioPositionInSecsMap = NotificationService.MainForm.DocumentPositionToAudioPositionInSecsMap,
                    WordToAudioPositionInSecsMap = NotificationService.MainForm.WordToAudioPositionInSecsMap
                };
                string json = JsonConvert.SerializeObject(audioMap);
                var audioMapDocument = await UploadJsonToAzure(json, NotificationService.MainForm.Job.JobIdentifier + "_audiomap.json", _audioMapsContainerName);
                if (audioMapDocument == null)
                {
                    MessageBox.Show("Unable to upload audio map json", "Error");
                    return false;
                }
                viewModel.AudioMapUploadMetadata = audioMapDocument;
            }

            // The AI transcript is serialized and uploaded only when the host holds a transcript
            // model.
            if (NotificationService.MainForm.TranscriptModel != null)
            {
                string transcriptJson = JsonConvert.SerializeObject(NotificationService.MainForm.TranscriptModel);
                var transcriptDocument = await UploadJsonToAzure(transcriptJson, NotificationService.MainForm.Job.JobIdentifier + "_transcript.json", _aiTranscriptContainerName);
                if (transcriptDocument == null)
                {
                    MessageBox.Show("Unable to upload transcript json", "Error");
                    return false;
                }
                viewModel.AiTranscriptUploadMetadata = transcriptDocument;
            }

            // A completed caption job reports the full job length as its typed position,
            // overriding the edited end time.
            if (NotificationService.MainForm.Job.JobTypeId == (int)JobTypes.Caption && _jobSubmitType.Value == JobSubmitType.Complete)
            {
                viewModel.LastAudioPositionTypedInSecs = NotificationService.MainForm.Job.JobLengthInSecs;
            }

            // The client version string, for example "V2 v1.2.3", is built from the WinForms
            // Application.ProductVersion.
            viewModel.BelvoViaVersion = $"V2 v{Application.ProductVersion}";
            viewModel.GrammarCheckWasUsed = NotificationService.MainForm.Job.GrammarWasChecked;

            // A Result of 0 is treated as failure and its Message is shown. Any other value counts
            // as success.
            var serviceResponse = await NotificationService.ApiService.SubmitJob(viewModel);

            _showSubmitButton = true;

            if (serviceResponse.Result == 0)
            {
                MessageBox.Show(serviceResponse.Message, "Error");
                return false;
            }

            // The repository may be null. When a metadata record exists and is not yet submitted,
            // it is marked submitted, keeps the uploaded bytes and has its notes cleared.
            var metadata = NotificationService.MainForm.DocumentMetadataRepository?.GetByJobId(NotificationService.MainForm.Job.Id);
            if (metadata != null)
            {
                if (!metadata.IsSubmitted)
                {
                    metadata.IsSubmitted = true;
                    metadata.DocumentBytes = wordBytes;
                    metadata.Notes = "";
                    NotificationService.MainForm.DocumentMetadataRepository.Update(metadata);
                }
            }

            // Tabs are reset only after a successful submission.
            NotificationService.MainForm.ResetTabs();

            _showSubmitButton = true;

            return true;
        }

        /// <summary>
        /// Submits a training job. There are no end-time, audio, grammar or rating checks here; a
        /// chosen status is the only requirement. It collects the template ids used, uploads the
        /// document to the training container, calls the API, marks the metadata and refreshes the
        /// training job list.
        /// </summary>
        private async Task<bool> HandleSubmittingTrainingJob()
        {
            if (_jobSubmitType == null)
            {
                MessageBox.Show("Select a valid job submit status.", "Invalid Entry");
                _showSubmitButton = true;
                return false;
            }

            var viewModel = new TypistTrainingJobSubmitViewModel();
            viewModel.TypistTrainingJobId = NotificationService.MainForm.TypistTrainingJob.Id;

            // For each ticked training activity, the TrainingJobTemplate id is used when present,
            // else the Template id. An activity with neither adds nothing.
            foreach (var id in _selectedTrainingJobActivityIds)
            {
                var trainingJobTemplateActivity = _trainingJobTemplateActivities.First(x => x.Id == id);
                if (trainingJobTemplateActivity.TrainingJobTemplate != null)
                {
                    viewModel.TrainingJobTemplateIdsUsed.Add(trainingJobTemplateActivity.TrainingJobTemplate.Id);
                }
                else if (trainingJobTemplateActivity.Template != null)
                {
                    viewModel.JobTemplateIdsUsed.Add(trainingJobTemplateActivity.Template.Id);
                }
            }
            // Job template activities ticked during a training job also go into
            // JobTemplateIdsUsed.
            foreach (var id in _selectedJobActivityIds)
            {
                var jobTemplateActivity = _jobTemplateActivities.First(x => x.Id == id);
                viewModel.JobTemplateIdsUsed.Add(jobTemplateActivity.Template.Id);
            }

            viewModel.IsGroupConversation = _isGroupConversation;
            viewModel.CustomFileName = _customFilename;
            viewModel.ProofComments = _commentsForProofreader;
            viewModel.JobSubmitType = _jobSubmitType.Value;

            byte[] bytes = NotificationService.WordRichEditControl.SaveDocument(DocumentFormat.OpenXml);
            // The upload name keeps the training file's base name. For example, "lesson1.mp3"
            // becomes "lesson1.docx".
            string filename = Path.GetFileNameWithoutExtension(NotificationService.MainForm.TypistTrainingJob.TrainingJob.FileName) + ".docx";
            var fileUploadMetadataViewModel = await UploadStreamToAzure(new MemoryStream(bytes), filename, _trainingJobContainerName);
            if (fileUploadMetadataViewModel == null)
            {
                MessageBox.Show("Unable to upload document to azure", "Error");
                _showSubmitButton = true;
                return false;
            }
            viewModel.FileUploadMetadata = fileUploadMetadataViewModel;

            // As with jobs, a Result of 0 means failure. The training job stays loaded and the
            // button is restored.
            var serviceResponse = await NotificationService.ApiService.SubmitTypistTrainingJob(viewModel);

            if (serviceResponse.Result == 0)
            {
                MessageBox.Show(serviceResponse.Message, "Error");
                _showSubmitButton = true;
                return false;
            }

            // Marks local metadata submitted and stores the bytes. Unlike the job path, the notes
            // are left as they are.
            var metadata = NotificationService.MainForm.DocumentMetadataRepository?.GetByTypistTrainingJobId(NotificationService.MainForm.TypistTrainingJob.Id);
            if (metadata != null)
            {
                if (!metadata.IsSubmitted)
                {
                    metadata.IsSubmitted = true;
                    metadata.DocumentBytes = bytes;
                    NotificationService.MainForm.DocumentMetadataRepository.Update(metadata);
                }
            }

            NotificationService.MainForm.ResetTabs();
            // Refreshes the host's training job list after the reset.
            NotificationService.PopulateTrainingJobs();

            return true;
        }

        /// <summary>
        /// Uploads a stream as a block blob under a random name from Path.GetRandomFileName. The
        /// readable filename goes into Content-Disposition, and the stream position is reset to 0
        /// so a stream already read uploads in full. The stream is not disposed here. On any
        /// exception it reports, shows the message and returns null, which callers treat as upload
        /// failure.
        /// </summary>
        private async Task<FileUploadMetadata?> UploadStreamToAzure(Stream stream, string filename, string containerName)
        {
            try
            {
                var account = CloudStorageAccount.Parse(NotificationService.MainForm.AzureBlobConnection);
                var cloudBlobClient = account.CreateCloudBlobClient();
                var container = cloudBlobClient.GetContainerReference(containerName);
                var destinationFilename = Path.GetRandomFileName();
                var destinationCloudBlockBlob = container.GetBlockBlobReference(destinationFilename);
                destinationCloudBlockBlob.Properties.ContentType = "application/octet-stream";
                destinationCloudBlockBlob.Properties.ContentDisposition = $"filename=\"{filename}\"";
                stream.Position = 0;
                await destinationCloudBlockBlob.UploadFromStreamAsync(stream);
                return new FileUploadMetadata()
                {
                    FileName = filename,
                    FileUrl = destinationCloudBlockBlob.Uri.AbsoluteUri,
                };
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(NotificationService.MainForm.Typist.User.EmailAddress, ex);
                MessageBox.Show(ex.Message, "Error");
            }
            return null;
        }

        /// <summary>
        /// Runs when the modal is opened. It computes the prefilled end time and, for jobs only,
        /// the rating and reject visibility, the stream type and any partial-only restriction. For
        /// example, a position of 125 seconds becomes "00:02:05". If the end was reached, the full
        /// audio length is used instead.
        /// </summary>
        private async Task OnSubmitButtonClicked()
        {
            _lastAudioPositionTypedInSecs = await NotificationService.GetAudioPositionInSecs.Invoke();

            if (NotificationService.MainForm.ReachedEndOfAudio)
            {
                if (NotificationService.MainForm.TypistTrainingJob != null)
                {
                    // The length comes from the training job's RawAudioLength, or from
                    // JobLengthInSecs for a normal job.
                    _lastAudioPositionTypedInSecs = NotificationService.MainForm.TypistTrainingJob.TrainingJob.RawAudioLength;
                }
                else if (NotificationService.MainForm.Job != null)
                {
                    _lastAudioPositionTypedInSecs = NotificationService.MainForm.Job.JobLengthInSecs;
                }
            }
            _endTimeString = TimeSpan.FromSeconds(_lastAudioPositionTypedInSecs).ToString("hh\\:mm\\:ss");

            if (NotificationService.MainForm.Job != null)
            {
                var showRatingTab = Utility.ShowRatingTab(NotificationService);
                _showRateTypist = showRatingTab;
                // Reject-to-typing is offered when ratings apply or when the job is partial.
                _showRejectToTyping = (showRatingTab || NotificationService.MainForm.Job.IsPartialJob);

                bool isSpellCheckOrProoforEdit =
                    NotificationService.MainForm.Job.JobTypeId == (int)JobTypes.SpellCheck ||
                    NotificationService.MainForm.Job.JobTypeId == (int)JobTypes.Proof ||
                    NotificationService.MainForm.Job.JobTypeId == (int)JobTypes.RtfEdit ||
                    NotificationService.MainForm.Job.JobTypeId == (int)JobTypes.Edit;

                // Jobs measured in pages always use the Normal stream. Otherwise the host reports
                // which audio stream was played.
                if (NotificationService.MainForm.Job.JobLengthInPages > 0)
                {
                    _jobStreamType = JobStreamType.Normal;
                }
                else
                {
                    _jobStreamType = NotificationService.GetJobStreamType.Invoke();
                }

                // A spell check, proof or edit job marked as a group conversation is checked
                // against the typist's job types. Without any conversation job type, only Partial
                // is allowed and any chosen status is cleared.
                if (isSpellCheckOrProoforEdit && _isGroupConversation)
                {
                    bool isTypistCurrentlyProofingConversation = (await NotificationService.ApiService.GetJobTypes(NotificationService.MainForm.Typist.Id))
                        .Any(x => x.Id == (int)JobTypes.ProofConversation ||
                                            x.Id == (int)JobTypes.SpellCheckConversation ||
                                            x.Id == (int)JobTypes.MeetingMaterialsConversation);

                    if (!isTypistCurrentlyProofingConversation)
                    {
                        _onlyAllowPartialJobSubmit = true;
                        _jobSubmitType = null;
                    }
                }
                else
                {
                    // In the other case the restriction is lifted. For training jobs this block is
                    // skipped, so the flag keeps the false value set by OnJobUpdate.
                    _onlyAllowPartialJobSubmit = false;
                }
            }
        }

        /// <summary>
        /// Called from each status radio's onclick. The event callback triggers the re-render that
        /// shows the matching status card.
        /// </summary>
        private void OnJobSubmitTypeChanged(JobSubmitType jobSubmitType)
        {
            _jobSubmitType = jobSubmitType;
        }

        /// <summary>
        /// Same upload flow as UploadStreamToAzure, but for JSON text. The text is encoded as
        /// UTF-8, the content type is application/json, and the stream is disposed by the using
        /// declaration after the upload. It returns null on any exception.
        /// </summary>
        private async Task<FileUploadMetadata?> UploadJsonToAzure(string json, string filename, string containerName)
        {
            try
            {
                var account = CloudStorageAccount.Parse(NotificationService.MainForm.AzureBlobConnection);
                var cloudBlobClient = account.CreateCloudBlobClient();
                var container = cloudBlobClient.GetContainerReference(containerName);
                var destinationFilename = Path.GetRandomFileName();
                var destinationCloudBlockBlob = container.GetBlockBlobReference(destinationFilename);
                destinationCloudBlockBlob.Properties.ContentType = "application/json";
                destinationCloudBlockBlob.Properties.ContentDisposition = $"filename=\"{filename}\"";

                byte[] jsonBytes = Encoding.UTF8.GetBytes(json);
                using MemoryStream stream = new MemoryStream(jsonBytes);
                await destinationCloudBlockBlob.UploadFromStreamAsync(stream);

                return new FileUploadMetadata()
                {
                    FileName = filename,
                    FileUrl = destinationCloudBlockBlob.Uri.AbsoluteUri,
                };
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(NotificationService.MainForm.Typist.User.EmailAddress, ex);
                MessageBox.Show(ex.Message, "Error");
            }
            return null;
        }

        /// <summary>
        /// Handler for the host's refresh event, also called from OnJobUpdate. It loads activities
        /// for whichever item is loaded and ticks all of them by default. Being async void, callers
        /// cannot await it; it calls StateHasChanged itself once the data arrives.
        /// </summary>
        public async void RefreshUsedTemplates()
        {
            if (NotificationService.MainForm.TypistTrainingJob != null)
            {
                _trainingJobTemplateActivities = await NotificationService.ApiService.GetTrainingJobTemplateActivities(NotificationService.MainForm.TypistTrainingJob.Id);
                _selectedTrainingJobActivityIds = _trainingJobTemplateActivities.Select(x => x.Id).ToList();
            }
            else if (NotificationService.MainForm.Job != null)
            {
                _jobTemplateActivities = await NotificationService.ApiService.GetJobTemplateActivities();
                _selectedJobActivityIds = _jobTemplateActivities.Select(x => x.Id).ToList();
            }
            StateHasChanged();
        }

        /// <summary>
        /// Runs on every parameter set. Removing each handler before adding it keeps exactly one
        /// subscription per event. It then resets the form through OnJobUpdate.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            NotificationService.OnJobUpdate -= OnJobUpdate;
            NotificationService.OnJobUpdate += OnJobUpdate;
            NotificationService.OnRefreshUsedTemplates -= RefreshUsedTemplates;
            NotificationService.OnRefreshUsedTemplates += RefreshUsedTemplates;
            NotificationService.GetCommentsForProofreader -= GetCommentsForProofreader;
            NotificationService.GetCommentsForProofreader += GetCommentsForProofreader;
            await OnJobUpdate();
        }

        /// <summary>
        /// Delegate the host calls to read the current proofreader comments.
        /// </summary>
        private string GetCommentsForProofreader()
        {
            return _commentsForProofreader;
        }

        /// <summary>
        /// Resets all per-job state, including the warning flags and selections, then seeds fields
        /// from the loaded training job or job. It loads feedback and reject reasons for either
        /// case. When neither is loaded, _customFilename, _isGroupConversation and
        /// _typingPositionStartTimeInSecs keep their earlier values.
        /// </summary>
        private async Task OnJobUpdate()
        {
            _additionalEmail = "";
            _commentsForProofreader = "";
            _showJobRequiredProofing = false;
            _showRejectToTyping = false;
            _showRateTypist = false;
            _rejectToTyping = false;
            _typistRating = 0;
            _jobStreamType = JobStreamType.Normal;
            _jobSubmitType = null;
            _onlyAllowPartialJobSubmit = false;
            _showRateTypistWarning = true;
            _showAudioNotFinishedWarning = true;
            _showGrammerCheckWarning = true;
            _selectedFeedbackIds.Clear();
            _selectedRejectReasonIds.Clear();
            _selectedTrainingJobActivityIds.Clear();
            _selectedJobActivityIds.Clear();
            _rejectToTypistReason = "";

            if (NotificationService.MainForm.TypistTrainingJob != null)
            {
                _customFilename = NotificationService.MainForm.TypistTrainingJob.CustomFileName;
                _isGroupConversation = NotificationService.MainForm.TypistTrainingJob.IsGroupConversation;
            }
            else if (NotificationService.MainForm.Job != null)
            {
                _customFilename = NotificationService.MainForm.Job.CustomFilename;
                // A job counts as a group conversation exactly when its type is one of the three
                // conversation job types.
                _isGroupConversation = NotificationService.MainForm.Job.JobTypeId == (int)JobTypes.ProofConversation
                                    || NotificationService.MainForm.Job.JobTypeId == (int)JobTypes.SpellCheckConversation
                                    || NotificationService.MainForm.Job.JobTypeId == (int)JobTypes.MeetingMaterialsConversation;
                if (NotificationService.MainForm.Job.IsPartialJob && NotificationService.MainForm.Job.JobStatus == JobStatus.AssignedToTypist)
                {
                    // Resume position for this job
                    _typingPositionStartTimeInSecs = NotificationService.MainForm.Job.LastAudioPositionTypedInSecs;
                }
                else
                {
                    _typingPositionStartTimeInSecs = 0;
                }

                // The proofing checkbox is shown for partial jobs and for jobs assigned to a
                // proofreader. Its default comes from Utility.JobRequiredProofing using the
                // typist's job records.
                _showJobRequiredProofing = NotificationService.MainForm.Job.IsPartialJob || NotificationService.MainForm.Job.JobStatus == JobStatus.AssignedToProofreader;
                List<TypistJobRecordFullViewModel> typistJobRecordViewModels = await NotificationService.ApiService.GetTypistJobRecords();
                _jobRequiredProofing = Utility.JobRequiredProofing(typistJobRecordViewModels, NotificationService);

                // Comments saved locally for this job are restored only while its metadata is not
                // yet submitted.
                var metadata = NotificationService.MainForm.DocumentMetadataRepository?.GetByJobId(NotificationService.MainForm.Job.Id);
                if (metadata != null)
                {
                    if (metadata != null && !metadata.IsSubmitted)
                    {
                        _commentsForProofreader = metadata.CommentsToProofreader;
                    }
                }
            }

            _typistFeedbacks = await NotificationService.ApiService.GetTypistFeedbacks();
            _typistRejectReasons = await NotificationService.ApiService.GetTypistRejectReasons();
            // RefreshUsedTemplates is not awaited, so this render can happen before the template
            // lists arrive. That method re-renders when they do.
            RefreshUsedTemplates();
            StateHasChanged();
        }

        /// <summary>
        /// Adds or removes a feedback id to match the checkbox. The contains checks keep the list
        /// free of duplicates. e.Value from a checkbox change is a bool, so the cast holds.
        /// </summary>
        private void OnFeedbackChecked(int feedbackId, object eventArgsValue)
        {
            var isChecked = (bool)eventArgsValue;
            if (isChecked)
            {
                if (!_selectedFeedbackIds.Contains(feedbackId))
                {
                    _selectedFeedbackIds.Add(feedbackId);
                }
            }
            else
            {
                if (_selectedFeedbackIds.Contains(feedbackId))
                {
                    _selectedFeedbackIds.Remove(feedbackId);
                }
            }
        }

        /// <summary>
        /// Same add/remove pattern for client reject reasons, keeping _selectedRejectReasonIds free
        /// of duplicates.
        /// </summary>
        private void OnRejectReasonChecked(int rejectReasonId, object eventArgsValue)
        {
            var isChecked = (bool)eventArgsValue;
            if (isChecked)
            {
                if (!_selectedRejectReasonIds.Contains(rejectReasonId))
                {
                    _selectedRejectReasonIds.Add(rejectReasonId);
                }
            }
            else
            {
                if (_selectedRejectReasonIds.Contains(rejectReasonId))
                {
                    _selectedRejectReasonIds.Remove(rejectReasonId);
                }
            }
        }

        /// <summary>
        /// Same pattern for training template activities. These ids are turned into template ids
        /// only at training submission.
        /// </summary>
        private void OnTrainingJobTemplateUsedChecked(int id, object eventArgsValue)
        {
            var isChecked = (bool)eventArgsValue;
            if (isChecked)
            {
                if (!_selectedTrainingJobActivityIds.Contains(id))
                {
                    _selectedTrainingJobActivityIds.Add(id);
                }
            }
            else
            {
                if (_selectedTrainingJobActivityIds.Contains(id))
                {
                    _selectedTrainingJobActivityIds.Remove(id);
                }
            }

        }

        /// <summary>
        /// Same pattern for job template activities. Both submit handlers read this list.
        /// </summary>
        private void OnJobTemplateUsedChecked(int id, object eventArgsValue)
        {
            var isChecked = (bool)eventArgsValue;
            if (isChecked)
            {
                if (!_selectedJobActivityIds.Contains(id))
                {
                    _selectedJobActivityIds.Add(id);
                }
            }
            else
            {
                if (_selectedJobActivityIds.Contains(id))
                {
                    _selectedJobActivityIds.Remove(id);
                }
            }
        }

        /// <summary>
        /// If the clipboard holds RTF, it is replaced with its trimmed plain text before the user
        /// pastes. An empty or whitespace-only result leaves the clipboard as it was.
        /// </summary>
        private void ConvertClipboardRtfToNormalText(EventArgs args)
        {
            if (Clipboard.ContainsText(TextDataFormat.Rtf))
            {
                string? clipboardText = GetClipboardRtfText();
                if (string.IsNullOrWhiteSpace(clipboardText))
                {
                    return;
                }

                Clipboard.SetText(clipboardText.Trim());
            }
        }

        /// <summary>
        /// Strips RTF formatting by loading it into a temporary RichTextBox and reading its Text.
        /// The control is disposed by the using declaration.
        /// </summary>
        private string GetClipboardRtfText()
        {
            string? rtfText = Clipboard.GetText(TextDataFormat.Rtf);

            using RichTextBox rtb = new RichTextBox();
            rtb.Rtf = rtfText;

            return rtb.Text;
        }

        /// <summary>
        /// Removes the same three handlers that OnParametersSetAsync registers, so the host stops
        /// calling into a disposed component.
        /// </summary>
        void IDisposable.Dispose()
        {
            NotificationService.OnJobUpdate -= OnJobUpdate;
            NotificationService.OnRefreshUsedTemplates -= RefreshUsedTemplates;
            NotificationService.GetCommentsForProofreader -= GetCommentsForProofreader;
        }
    }
}

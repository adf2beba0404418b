/*
 * Renders a side panel for the trainee and training job currently selected on the main form, with
 * three Bootstrap cards for trainee details, job details and a comment picker, plus two confirm
 * dialogs. The render tree is built by hand, and every value is read from
 * NotificationService.MainForm at render time. OnInitialized subscribes to the service's
 * selection-change event, and each change reloads the template activities and the comment list and
 * then re-renders; Dispose removes that subscription. A chosen canned comment is attached to the
 * current selection in the service's rich edit control. Submitting saves that document as .docx,
 * uploads it to Azure blob storage and reports the blob's metadata to the API.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EvvoTia.Models;
using EvvoTia.ViewModels;
using DevExpress.XtraRichEdit;
using System.Windows.Forms;
using DevExpress.XtraRichEdit.API.Native;

namespace EvvoTia.Pages
{
    public class TrainingJobSideNav : ComponentBase, IDisposable
    {
        /// <summary>
        /// "hh" is a 12-hour clock and "tt" adds the AM/PM designator, so 15:05 renders as 03:05:00
        /// PM.
        /// </summary>
        private const string DateFormat = "yyyy/MM/dd hh:mm:ss tt";
        private const string LineBreak = "\r\n            <br>\r\n            ";

        [Parameter] public Services.NotificationService NotificationService { get; set; }
        /// <summary>
        /// Filled asynchronously by OnSelectedTrainingJobChanged, so the template lists render
        /// empty until the API call returns.
        /// </summary>
        private List<TrainingJobTemplateActivityFullViewModel> _trainingJobTemplateActivities = new List<TrainingJobTemplateActivityFullViewModel>();
        /// <summary>
        /// Holds only comments that apply to the selected job, ordered by Identifier; see
        /// GetAllComments.
        /// </summary>
        private List<TrainingJobCommentModel> _trainingJobComments = new List<TrainingJobCommentModel>();
        /// <summary>
        /// The options carry no value attribute, so the select binds each option's text,
        /// "IDENTIFIER comment". AddComment relies on that shape when it splits off the identifier.
        /// </summary>
        private string _selectedComment;
        private string _filter;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var mainForm = NotificationService.MainForm;
            // Until both a trainee and a job are selected the component renders nothing; the
            // selection-change handler re-renders once they exist.
            if (mainForm.SelectedTrainee == null || mainForm.SelectedTrainingJob == null)
                return;

            var trainee = mainForm.SelectedTrainee;
            var trainingJob = mainForm.SelectedTrainingJob;

            // Typist information card
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card mt-2");
            builder.AddMarkupContent(2, "<div class=\"card-header\"><b>Typist Information</b></div>\r\n        ");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-body");
            // AddField consumes four sequence numbers, from sequence to sequence+3. Calls are
            // therefore spaced five apart, with the line break on the fifth: this call uses 5–8
            // and the break uses 9. Sequence numbers must stay fixed per code position so Blazor
            // can diff renders.
            AddField(builder, 5, "Email: ", trainee.User.EmailAddress);
            builder.AddMarkupContent(9, LineBreak);
            AddField(builder, 10, "Name: ", trainee.User.LastName + ", " + trainee.User.FirstName);
            builder.AddMarkupContent(14, LineBreak);
            AddField(builder, 15, "Legal: ", trainee.TypistData.LegalExperience ? "Yes" : "No");
            builder.AddMarkupContent(19, LineBreak);
            AddField(builder, 20, "Spanish: ", trainee.TypistData.SpanishFluency ? "Yes" : "No");
            builder.AddMarkupContent(24, LineBreak);
            AddField(builder, 25, "Application Date: ", trainee.CreatedDateTime.ToString(DateFormat));
            builder.AddMarkupContent(29, LineBreak);
            var workHistoryApprovedDate = trainee.TypistData.WorkHistoryApprovedDate;
            AddField(builder, 30, "Work History Approved Date: ",
                workHistoryApprovedDate.HasValue ? workHistoryApprovedDate.Value.ToString(DateFormat) : "N/A");
            builder.AddMarkupContent(34, LineBreak);
            AddField(builder, 35, "Last Activity Date: ",
                trainee.LastHeartBeatDateTime > DateTime.MinValue ? trainee.LastHeartBeatDateTime.ToString(DateFormat) : "N/A");
            builder.CloseElement();
            builder.CloseElement();

            // Training job details card
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "card mt-2");
            builder.AddMarkupContent(41, "<div class=\"card-header\"><b>Training Job Details</b></div>\r\n        ");
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "card-body");
            AddField(builder, 44, "Training Job Description: ", trainingJob.TrainingJob.Description);
            builder.AddMarkupContent(48, LineBreak);
            AddField(builder, 49, "Submission Type: ", trainingJob.TrainingJobStatus);
            builder.AddMarkupContent(53, LineBreak);
            AddField(builder, 54, "Group Conversation: ", trainingJob.IsGroupConversation);
            builder.AddMarkupContent(58, "\r\n            <br>");

            // Names are rebuilt from the activities list on every render, so they update as soon
            // as the activities arrive.
            var usedTemplates = GetTemplateNames(TemplateActivityType.Used);
            var accessedTemplates = GetTemplateNames(TemplateActivityType.Accessed);
            AddField(builder, 59, "Templates Used: ", string.Join(", ", usedTemplates));
            builder.AddMarkupContent(63, LineBreak);
            AddField(builder, 64, "Templates Accessed: ", string.Join(", ", accessedTemplates));
            builder.AddMarkupContent(68, LineBreak);
            AddField(builder, 69, "Custom FileName: ", trainingJob.CustomFileName);
            builder.AddMarkupContent(73, LineBreak);
            AddField(builder, 74, "Proof Comments: ", trainingJob.ProofComments);
            builder.AddMarkupContent(78, LineBreak);

            builder.OpenElement(79, "span");
            builder.AddMarkupContent(80, "\r\n                Submitted Date:\r\n                ");
            builder.OpenElement(81, "b");
            // When the job has no typed time, the bold element stays empty rather than showing
            // "N/A".
            if (trainingJob.TypedDateTime.HasValue)
            {
                builder.OpenElement(82, "span");
                builder.AddContent(83, trainingJob.TypedDateTime.Value.ToString(DateFormat));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            var status = trainingJob.TrainingJobStatus;
            // Approval is offered only for these three statuses, so once the job is Approved the
            // next render drops the button. The button opens the approveModal dialog through
            // Bootstrap's data-toggle.
            if (status == TrainingJobStatus.Complete || status == TrainingJobStatus.Rejected || status == TrainingJobStatus.Partial)
            {
                builder.AddMarkupContent(84, "<br>\r\n                ");
                builder.AddMarkupContent(85, "<button type=\"button\" class=\"btn btn-primary mt-2\" data-toggle=\"modal\" data-target=\"#approveModal\">Approve</button>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(86, "\r\n    ");

            // Comments card
            builder.OpenElement(87, "div");
            builder.AddAttribute(88, "class", "card mt-2");
            builder.AddMarkupContent(89, "<div class=\"card-header\"><b>Comments</b></div>\r\n        ");
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "card-body");

            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "form-group");
            builder.AddMarkupContent(94, "<label for=\"filter\">Filter Comments:</label>\r\n                ");
            builder.OpenElement(95, "input");
            builder.AddAttribute(96, "type", "text");
            builder.AddAttribute(97, "class", "form-control");
            builder.AddAttribute(98, "id", "filter");
            builder.AddAttribute(99, "value", BindConverter.FormatValue(_filter));
            // The binder writes _filter on every keystroke, and the re-render that follows re-runs
            // GetFilteredComments, which narrows the dropdown as the user types.
            builder.AddAttribute(100, "oninput", EventCallback.Factory.CreateBinder(this, value => { _filter = value; }, _filter));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(101, "\r\n            ");

            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "form-group");
            builder.AddMarkupContent(104, "<label>Select Comment:</label>\r\n                ");
            builder.OpenElement(105, "select");
            builder.AddAttribute(106, "class", "form-control");
            builder.AddAttribute(107, "value", BindConverter.FormatValue(_selectedComment));
            builder.AddAttribute(108, "onchange", EventCallback.Factory.CreateBinder(this, value => { _selectedComment = value; }, _selectedComment));
            builder.SetUpdatesAttributeName("value");
            // This blank first option means no comment is preselected. Choosing it sets
            // _selectedComment to an empty value, which AddComment ignores.
            builder.OpenElement(109, "option");
            builder.CloseElement();
            // The sequence numbers 110–113 repeat on each pass of the loop, which Blazor accepts
            // because they mark the same code position.
            foreach (var comment in GetFilteredComments())
            {
                builder.OpenElement(110, "option");
                builder.AddContent(111, comment.Identifier.ToUpper());
                builder.AddContent(112, " ");
                builder.AddContent(113, comment.Comment);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(114, "\r\n            ");

            builder.OpenElement(115, "button");
            builder.AddAttribute(116, "class", "btn btn-success mt-2");
            builder.AddAttribute(117, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddComment));
            builder.AddContent(118, "Add Comment");
            builder.CloseElement();
            builder.AddMarkupContent(119, "\r\n            ");
            builder.AddMarkupContent(120, "<button class=\"btn btn-primary mt-2\" data-toggle=\"modal\" data-target=\"#uploadModal\">Submit Comments</button>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(121, "\r\n    ");

            // AddConfirmModal uses eighteen sequence numbers, so this call occupies 122–139 and
            // the next markup starts at 140; the second dialog takes 141–158.
            AddConfirmModal(builder, 122, "approveModal", "Approve Training Job",
                "Are you sure you want to approve this training job?", "Approve", ApproveTrainingJob);
            builder.AddMarkupContent(140, "\r\n    ");
            AddConfirmModal(builder, 141, "uploadModal", "Submit Comments",
                "Are you sure you want to upload your comments?", "Submit Comments", UploadCommentsDocument);
        }

        /// <summary>
        /// Emits a span holding the plain label followed by the value in bold. AddContent writes
        /// the value's text, so booleans and enums appear by their ToString form.
        /// </summary>
        private static void AddField(RenderTreeBuilder builder, int sequence, string label, object value)
        {
            builder.OpenElement(sequence, "span");
            builder.AddContent(sequence + 1, label);
            builder.OpenElement(sequence + 2, "b");
            builder.AddContent(sequence + 3, value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds a Bootstrap modal whose id matches the data-target of a trigger button. Title and
        /// question are concatenated into markup as given. The confirm button both dismisses the
        /// dialog and invokes onConfirm; Cancel only dismisses it.
        /// </summary>
        private void AddConfirmModal(RenderTreeBuilder builder, int sequence, string id, string title, string question, string confirmText, Func<Task> onConfirm)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "modal");
            builder.AddAttribute(sequence + 2, "id", id);
            builder.OpenElement(sequence + 3, "div");
            builder.AddAttribute(sequence + 4, "class", "modal-dialog");
            builder.OpenElement(sequence + 5, "div");
            builder.AddAttribute(sequence + 6, "class", "modal-content");
            builder.AddMarkupContent(sequence + 7, "<div class=\"modal-header\"><h4 class=\"modal-title\">" + title + "</h4>\r\n                    <button type=\"button\" class=\"close\" data-dismiss=\"modal\">×</button></div>\r\n                ");
            builder.OpenElement(sequence + 8, "div");
            builder.AddAttribute(sequence + 9, "class", "modal-body");
            builder.AddMarkupContent(sequence + 10, "<p>" + question + "</p>\r\n                    ");
            builder.AddMarkupContent(sequence + 11, "<button type=\"button\" class=\"btn btn-danger\" data-dismiss=\"modal\">Cancel</button>\r\n                    ");
            builder.OpenElement(sequence + 12, "button");
            builder.AddAttribute(sequence + 13, "type", "button");
            builder.AddAttribute(sequence + 14, "class", "btn btn-primary");
            builder.AddAttribute(sequence + 15, "data-dismiss", "modal");
            builder.AddAttribute(sequence + 16, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, onConfirm));
            builder.AddContent(sequence + 17, confirmText);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// A template's FileName is preferred, with the job template's Name as fallback, and an
        /// activity with neither is skipped. Names keep the activity list's order and are not
        /// deduplicated.
        /// </summary>
        private List<string> GetTemplateNames(TemplateActivityType activityType)
        {
            var names = new List<string>();
            foreach (var activity in _trainingJobTemplateActivities.Where(x => x.TemplateActivityType == activityType))
            {
                if (activity.Template != null)
                    names.Add(activity.Template.FileName);
                else if (activity.TrainingJobTemplate != null)
                    names.Add(activity.TrainingJobTemplate.Name);
            }
            return names;
        }

        /// <summary>
        /// Comments load synchronously first. Subscribing before the first handler call means a
        /// selection change made during startup still triggers a reload.
        /// </summary>
        protected override void OnInitialized()
        {
            GetAllComments();
            NotificationService.OnSelectedTrainingJobChanged += OnSelectedTrainingJobChanged;
            OnSelectedTrainingJobChanged();
        }

        /// <summary>
        /// Event handlers of this kind can be raised outside the renderer's context, so
        /// StateHasChanged goes through InvokeAsync. It runs even when nothing is selected, which
        /// refreshes the panel to its empty state.
        /// </summary>
        private async void OnSelectedTrainingJobChanged()
        {
            if (NotificationService.MainForm.SelectedTrainee != null && NotificationService.MainForm.SelectedTrainingJob != null)
            {
                _trainingJobTemplateActivities = await NotificationService.ApiService.GetTrainingJobTemplateActivities(NotificationService.MainForm.SelectedTrainee.Id, NotificationService.MainForm.SelectedTrainingJob.Id);
                GetAllComments();
            }
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Comments with no TrainingJobNumber are general and kept for every job, while the rest
        /// must match the selected job's number. With no job selected, the previous list is left
        /// unchanged.
        /// </summary>
        private void GetAllComments()
        {
            if (NotificationService.MainForm.SelectedTrainingJob != null)
            {
                var comments = Utility.GetTrainingJobComments();
                _trainingJobComments = comments.Where(x => x.TrainingJobNumber == null || x.TrainingJobNumber == NotificationService.MainForm.SelectedTrainingJob.TrainingJob.TrainingJobNumber).OrderBy(x => x.Identifier).ToList();
            }
        }

        /// <summary>
        /// Matching is a case-insensitive substring test on either Identifier or Comment. A blank
        /// or whitespace filter returns the stored list itself, not a copy.
        /// </summary>
        private List<TrainingJobCommentModel> GetFilteredComments()
        {
            if (string.IsNullOrWhiteSpace(_filter))
                return _trainingJobComments;

            return _trainingJobComments.Where(x =>
                x.Identifier.Contains(_filter, StringComparison.OrdinalIgnoreCase) || 
                x.Comment.Contains(_filter, StringComparison.OrdinalIgnoreCase)
            ).ToList();
        }

        /// <summary>
        /// Unsubscribing stops the long-lived service from keeping this component alive and calling
        /// into it after disposal.
        /// </summary>
        void IDisposable.Dispose()
        {
            NotificationService.OnSelectedTrainingJobChanged -= OnSelectedTrainingJobChanged;
        }

        /// <summary>
        /// A Result of 0 is treated as failure, and the method returns with nothing refreshed. On
        /// success the job is fetched again so MainForm holds the new status. The re-render removes
        /// the Approve button, and TrainingJobUpdated then notifies other listeners.
        /// </summary>
        private async Task ApproveTrainingJob()
        {
            var response = await NotificationService.ApiService.UpdateTrainingJobStatus(NotificationService.MainForm.SelectedTrainingJob.Id, TrainingJobStatus.Approved);
            if (response.Result == 0)
                return;
            var updatedTrainingJob = await NotificationService.ApiService.GetTypistTrainingJob(NotificationService.MainForm.SelectedTrainee.Id, NotificationService.MainForm.SelectedTrainingJob.Id);
            NotificationService.MainForm.SelectedTrainingJob = updatedTrainingJob;
            StateHasChanged();
            NotificationService.TrainingJobUpdated();
        }

        private void AddComment()
        {
            // Nothing happens unless a comment is chosen and some text is selected in the rich
            // edit document, because the comment is anchored to that selection.
            if (string.IsNullOrWhiteSpace(_selectedComment))
                return;

            var selection = NotificationService.TrainingJobRichEditControl.Document.Selection;
            if (selection.Length == 0)
                return;

            // The identifier is dropped by cutting off the first space-separated token. For "A1
            // Missing comma", splitComment[0] is "A1" (length 2), Substring(2) gives " Missing
            // comma" and Trim leaves "Missing comma".
            var splitComment = _selectedComment.Split(' ');
            var commentText = _selectedComment.Substring(splitComment[0].Length).Trim();
            
            // The comment is created with empty content, then its sub-document is filled between
            // BeginUpdate and EndUpdate, which applies the inserted text.
            Comment comment = NotificationService.TrainingJobRichEditControl.Document.Comments.Create(selection, string.Empty);
            SubDocument commentContents = comment.BeginUpdate();
            commentContents.InsertText(commentContents.CreatePosition(0), commentText);
            comment.EndUpdate(commentContents);
        }

        private async Task UploadCommentsDocument()
        {
            if (NotificationService.MainForm.SelectedTrainingJob == null)
                return;
            // The document is saved as OpenXml, matching the .docx name used for the upload. A
            // null or empty result stops here, before any network call.
            byte[] bytes = NotificationService.TrainingJobRichEditControl.SaveDocument(DocumentFormat.OpenXml);
            if (bytes == null || bytes.Length == 0)
            {
                MessageBox.Show("There was an issue saving the document, please try again");
                return;
            }
            // This is a display name carried in the blob's Content-Disposition; the blob itself
            // receives a random name inside UploadBytesToAzure.
            var metadata = await UploadBytesToAzure(bytes, $"TrainingJob_{NotificationService.MainForm.SelectedTrainingJob.TrainingJob.TrainingJobNumber}_correction.docx", "typisttrainingjobs");
            if (metadata == null)
            {
                MessageBox.Show("There was an issue uploading your commented document, please try again");
                return;
            }
            var response = await NotificationService.ApiService.UploadTrainingJobCorrectedDocument(NotificationService.MainForm.SelectedTrainingJob.Id, metadata);
            // As in ApproveTrainingJob, a Result of 0 means failure, and the API's own message is
            // shown. Success switches the main form to the training jobs tab.
            if (response.Result == 0)
            {
                MessageBox.Show(response.Message);
                return;
            }
            NotificationService.MainForm.ShowTrainingJobsTab();
        }

        /// <summary>
        /// Returns null on any exception, so the caller's null check is the only failure signal and
        /// the exception detail is discarded.
        /// </summary>
        private async Task<FileUploadMetadata> UploadBytesToAzure(byte[] bytes, string filename, string containerName)
        {
            try
            {
                var account = Microsoft.WindowsAzure.Storage.CloudStorageAccount.Parse(NotificationService.MainForm.AzureBlobConnection);
                var client = account.CreateCloudBlobClient();
                var container = client.GetContainerReference(containerName);
                // Path.GetRandomFileName gives each upload a distinct blob name, so repeated
                // submissions for the same job do not overwrite one another.
                string destinationBlobFilename = Path.GetRandomFileName();
                var destinationCloudBlockBlob = container.GetBlockBlobReference(destinationBlobFilename);
                destinationCloudBlockBlob.Properties.ContentType = "application/octet-stream";
                destinationCloudBlockBlob.Properties.ContentDisposition = "filename=\"" + filename + "\"";
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    // Resets the read position to the start so that the whole buffer is uploaded.
                    stream.Position = 0;
                    await destinationCloudBlockBlob.UploadFromStreamAsync(stream);
                    FileUploadMetadata metadata = new FileUploadMetadata();
                    metadata.FileName = filename;
                    // The returned metadata pairs the friendly filename with the blob's absolute
                    // URI, which the API call then records against the job.
                    metadata.FileUrl = destinationCloudBlockBlob.Uri.AbsoluteUri;
                    return metadata;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}

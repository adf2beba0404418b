/*
 * A Blazor component that shows the current job's instructions in read-only text boxes, leaving
 * out any section with no text. OnParametersSetAsync subscribes to the service's OnJobUpdate event
 * and loads at once. Each load clears all five texts first. For a training job only the training
 * instructions are used. Otherwise management messages and job histories are fetched from
 * ApiService and turned into "• "-prefixed lines grouped by source.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using EvvoTia.Services;
using EvvoTia.ViewModels;

namespace EvvoTia.Pages { 

    public class Instructions : ComponentBase, IDisposable
    {
        private string _jobInstructions = "";
        private string _customerInstructions = "";
        private string _groupInstructions = "";
        private string _managementInstructions = "";
        private string _proofreaderCommentsInstructions = "";
        [Parameter]
        public NotificationService NotificationService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid");
            // Each box uses eight sequence numbers (sequence to sequence+7), so the bases step by
            // 8. The first box takes 2–9 and the next starts at 10.
            AddInstructionBox(builder, 2, "Job Instructions", "10", _jobInstructions);
            AddInstructionBox(builder, 10, "Customer Instructions", "10", _customerInstructions);
            AddInstructionBox(builder, 18, "Group Instructions", "10", _groupInstructions);
            AddInstructionBox(builder, 26, "Comments For Proofreader", "10", _proofreaderCommentsInstructions);
            AddInstructionBox(builder, 34, "Management Instructions", "15", _managementInstructions);
            builder.CloseElement();
        }

        /// <summary>
        /// Empty or null text skips the box entirely. AddContent places the text as encoded
        /// content, not as markup.
        /// </summary>
        private void AddInstructionBox(RenderTreeBuilder builder, int sequence, string label, string rows, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "form-group");
            builder.AddMarkupContent(sequence + 2, $"<label><b>{label}</b></label>\r\n            ");
            builder.OpenElement(sequence + 3, "textarea");
            builder.AddAttribute(sequence + 4, "class", "form-control");
            builder.AddAttribute(sequence + 5, "rows", rows);
            builder.AddAttribute(sequence + 6, "readonly");
            builder.AddContent(sequence + 7, text);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Removing before adding leaves exactly one subscription however often parameters are set.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            NotificationService.OnJobUpdate -= OnJobUpdate;
            NotificationService.OnJobUpdate += OnJobUpdate;
            await OnJobUpdate();
        }


        private async Task OnJobUpdate()
        {
            // Clearing first keeps a previous job's text from lingering when the new job has none.
            _jobInstructions = "";
            _customerInstructions = "";
            _groupInstructions = "";
            _proofreaderCommentsInstructions = "";
            _managementInstructions = "";
            // For a training job only the Management Instructions box gets text.
            if (NotificationService.MainForm.TypistTrainingJob != null)
            {
                _managementInstructions = NotificationService.MainForm.TypistTrainingJob.TrainingJob.Instructions;
            }
            else if (NotificationService.MainForm.Job != null)
            {
                var otherMessages = await NotificationService.ApiService.GetJobManagementInstructions();
                var histories = await NotificationService.ApiService.GetJobHistories();

                // Histories of type CustomerInstruction fill the Job Instructions box, one bullet
                // line per note.
                var jobHistories = histories.Where(x => x.HistoryType == HistoryType.CustomerInstruction);
                foreach (var jobHistory in jobHistories)
                {
                    _jobInstructions = _jobInstructions + $"• {jobHistory.Note}\n";
                }

                // Messages are routed by which id is set. A message with both CustomerId and
                // GroupId appears in both boxes.
                var customerMessages = otherMessages.Where(x => x.CustomerId != null);
                foreach (var customerMessage in customerMessages)
                {
                    _customerInstructions = _customerInstructions + $"• {customerMessage.ManagementInstructions}\n";

                }
                var groupMessages = otherMessages.Where(x => x.GroupId != null);
                foreach (var groupMessage in groupMessages)
                {
                    _groupInstructions = _groupInstructions + $"• {groupMessage.ManagementInstructions}\n";
                }

                // Typist and proofreader comments share one box in history order, each labelled by
                // role.
                var jobComments = histories.Where(x => x.HistoryType == HistoryType.TypistJobComments || x.HistoryType == HistoryType.ProofreaderJobComments);
                foreach (var jobComment in jobComments)
                {
                    if (jobComment.HistoryType == HistoryType.TypistJobComments)
                    {
                        _proofreaderCommentsInstructions = _proofreaderCommentsInstructions + $"• TYPIST: {jobComment.Note}\n";
                    }
                    else if (jobComment.HistoryType == HistoryType.ProofreaderJobComments)
                    {
                        _proofreaderCommentsInstructions = _proofreaderCommentsInstructions + $"• PROOFREADER: {jobComment.Note}\n";
                    }
                }

            }


            // A re-render is requested explicitly because this also runs from the service event,
            // outside the normal lifecycle.
            StateHasChanged();
        }
        void IDisposable.Dispose()
        {
            NotificationService.OnJobUpdate -= OnJobUpdate;
        }
    }
}

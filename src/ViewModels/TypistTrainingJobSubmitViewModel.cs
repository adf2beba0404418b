/*
 * Submission of a typist training job: submit type, template ID lists, a group conversation flag,
 * optional file name and proof comments, and upload metadata.
 */
using System.Collections.Generic;
using EvvoTia.Models;

namespace EvvoTia.ViewModels
{
    public class TypistTrainingJobSubmitViewModel
    {
        /// <summary>
        /// Both template ID lists start empty, so an unused list serializes as [] rather than null.
        /// </summary>
        public TypistTrainingJobSubmitViewModel()
        {
            JobTemplateIdsUsed = new List<int>();
            TrainingJobTemplateIdsUsed = new List<int>();
        }
        public int TypistTrainingJobId { get; set; }
        public JobSubmitType JobSubmitType { get; set; }
        public List<int> JobTemplateIdsUsed { get; set; }
        public List<int> TrainingJobTemplateIdsUsed { get; set; }
        public bool IsGroupConversation { get; set; }
        public string? CustomFileName { get; set; }
        public FileUploadMetadata FileUploadMetadata { get; set; } = null!;
        public string? ProofComments { get; set; }

    }
}

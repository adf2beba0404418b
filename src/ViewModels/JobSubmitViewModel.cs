/*
 * Bundles what is sent when a job is submitted: submit type, word count and audio positions, ID
 * lists for feedback, reject reasons and templates, free-text fields, and upload metadata for the
 * job, rating, audio map, AI transcript and grammar check files.
 */
using System.Collections.Generic;
using EvvoTia.Models;

namespace EvvoTia.ViewModels
{
    public class JobSubmitViewModel
    {
        /// <summary>
        /// Starting the three ID lists empty lets callers call Add, and lets serializers emit []
        /// without null checks.
        /// </summary>
        public JobSubmitViewModel()
        {
            TypistFeedbackIds = new List<int>();
            TypistRejectReasonsIds = new List<int>();
            TemplatesUsedIds = new List<int>();
        }

        public int JobId { get; set; }
        public JobSubmitType JobSubmitType { get; set; }
        public int WordCount { get; set; }
        public int LastAudioPositionTypedInSecs { get; set; }
        public int LastAudioPositionProofedInSecs { get; set; }
        public List<int> TypistFeedbackIds { get; set; }
        public List<int> TypistRejectReasonsIds { get; set; }
        public bool IsGroupConversation { get; set; }
        public string CommentsForProofreader { get; set; }
        public bool ProofRequired { get; set; }
        public string AdditionalEmailAddress { get; set; }
        public string CustomFileName { get; set; }
        /// <summary>
        /// JobWordFormat is nullable, unlike the JobStreamType enum, so it may be left null.
        /// </summary>
        public JobWordFormat? JobWordFormat { get; set; }
        public List<int> TemplatesUsedIds { get; set; }
        public JobStreamType JobStreamType { get; set; }
        /// <summary>
        /// None of the five FileUploadMetadata properties has an initializer, so each stays null
        /// unless assigned.
        /// </summary>
        public FileUploadMetadata JobFileUploadMetadata { get; set; }
        public FileUploadMetadata RatingFileUploadMetadata { get; set; }
        public FileUploadMetadata AudioMapUploadMetadata { get; set; }
        public FileUploadMetadata AiTranscriptUploadMetadata { get; set; }
        public FileUploadMetadata GrammarCheckUploadMetadata { get; set; }
        public int TypistRating { get; set; }
        public string BelvoViaVersion { get; set; }
        public string RejectToTypistReason { get; set; }
        public bool GrammarCheckWasUsed { get; set; }
    }
}

/*
 * A typist's rating for one job, with the rating file URL and the URLs for the audio and for the
 * typed, proofed and optional merged documents.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class TypistRatingFullViewModel
    {
        public int Id { get; set; }
        public int TypistId { get; set; }
        public int JobId { get; set; }
        public string JobIdentifier { get; set; }
        public string RatingFileUrl { get; set; } = null!;
        public int Rating { get; set; }
        public string JobAudioFileUrl { get; set; } = null!;
        public string TypedDocumentFileUrl { get; set; } = null!;
        public string ProofedDocumentFileUrl { get; set; } = null!;
        /// <summary>
        /// ProofreaderTypistId is nullable, but ProofreaderName is non-nullable and still starts
        /// null until set.
        /// </summary>
        public int? ProofreaderTypistId { get; set; }
        public string ProofreaderName { get; set; } = null!;
        public DateTime CreatedDateTime { get; set; }
        public int JobAudioLengthInSecs { get; set; }
        public string? MergedDocumentFileUrl { get; set; }
    }
}

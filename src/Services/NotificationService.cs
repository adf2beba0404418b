/*
 * Acts as a shared hub that lets separate parts of the app call into each other without direct
 * references. One side assigns the delegate properties and shared controls, and another side calls
 * the wrapper methods. Each wrapper invokes its delegate only when one is assigned and otherwise
 * does nothing. Several delegates, such as GetAudioPositionInSecs and IsAudioPaused, have no
 * wrapper, so callers must invoke them and check for null themselves.
 */
using DevExpress.Utils.CommonDialogs.Internal;
using DevExpress.XtraRichEdit;
using DevExpress.XtraSpellChecker;
using SharpDX.DirectInput;
using System;
using System.Threading.Tasks;
using EvvoTia.Models;
using EvvoTia.Repositories;

namespace EvvoTia.Services
{
    public class NotificationService
    {
        /// <summary>
        /// Shared references to the main form, the API service, and the editor and PDF controls,
        /// open to any code holding this instance.
        /// </summary>
        public MainForm MainForm { get; set; }
        public ApiService ApiService { get; set; }
        public RichEditControl WordRichEditControl { get; set; }
        public RichEditControl RatingsRichEditControl { get; set; }
        public RichEditControl TrainingJobRichEditControl { get; set; }

        public DevExpress.XtraPdfViewer.PdfViewer WordPdfViewer { get; set; }

        public Func<Task>? OnJobUpdate { get; set; }
        public Action? OnRefreshUsedTemplates { get; set; }
        public Action? OnHeartBeatUpdated { get; set; }

        public Func<Task>? OnPopulateTrainingJobs { get; set; }

        public Func<Task<int>>? GetAudioPositionInSecs { get; set; }

        public Func<JobStreamType>? GetJobStreamType { get; set; }

        public Func<string>? GetCommentsForProofreader { get; set; }

        public Action<int>? OnFastForwardAudio { get; set; }
        public Action<int>? OnRewindAudio { get; set; }
        public Action<int>? OnPlayOrPauseAudio { get; set; }
        public Action? OnPauseAudio { get; set; }
        public Action<int>? OnSetAudioPosition { get; set; }
        public Action<string?>? OnFootPedalNameUpdated { get; set; }
        public Action<JoystickOffset?>? OnFootPedalButtonUpdated { get; set; }
        public Func<Task>? LoadJob { get; set; }
        public Func<Task<bool>>? IsAudioPaused { get; set; }

        public Action? OnSelectedTrainingJobChanged { get; set; }
        public Action? OnTrainingJobUpdated { get; set; }

        public Func<Task>? OnCheckGrammar { get; set; }

        public void JobUpdate()
        {
            // Invoke starts the returned Task but does not await it, so JobUpdate returns before
            // the handler finishes, and an exception from that task does not reach this caller.
            OnJobUpdate?.Invoke();
        }

        public void RefreshUsedTemplates()
        {
            OnRefreshUsedTemplates?.Invoke();
        }
        public void PopulateTrainingJobs()
        {
            OnPopulateTrainingJobs?.Invoke();
        }
        public void HeartBeatUpdated()
        {
            OnHeartBeatUpdated?.Invoke();
        }

        public void FastForwardAudio(int seconds)
        {
            OnFastForwardAudio?.Invoke(seconds);
        }

        public void RewindAudio(int seconds)
        {
            OnRewindAudio?.Invoke(seconds);
        }

        /// <summary>
        /// Passes the snap seconds through unchanged; how far playback snaps back is left to the
        /// handler.
        /// </summary>
        public void PlayOrPauseAudio(int snapSeconds)
        {
            OnPlayOrPauseAudio?.Invoke(snapSeconds);
        }

        public void SetAudioPosition(int seconds)
        {
            OnSetAudioPosition?.Invoke(seconds);
        }

        public void FootPedalNameUpdated(string? name)
        {
            OnFootPedalNameUpdated?.Invoke(name);
        }

        public void FootPedalButtonUpdated(JoystickOffset? joystickOffset)
        {
            OnFootPedalButtonUpdated?.Invoke(joystickOffset);
        }

        public void PauseAudio()
        {
            OnPauseAudio?.Invoke();
        }

        public void SelectedTrainingJobChanged()
        {
            OnSelectedTrainingJobChanged?.Invoke();
        }

        public void TrainingJobUpdated()
        {
            OnTrainingJobUpdated?.Invoke();
        }

        public void CheckGrammar()
        {
            // Also not awaited, like JobUpdate and PopulateTrainingJobs.
            OnCheckGrammar?.Invoke();
        }
    }
}

/*
 * Renders the audio player, the image-placeholder tools, the job-stream selector and the
 * pending-ticket notice for the typist's current job inside a Blazor component whose handlers
 * reach back into a Windows Forms main form. On each parameter set it subscribes to
 * NotificationService events and rebuilds its state. OnJobUpdate clears everything, then
 * HandleTrainingJob or HandleJob fill the picture list and stream list from MainForm and
 * ApiService and load the browser audio player through JavaScript interop. Playback commands from
 * the service and from the component's own buttons are forwarded to JavaScript functions, and time
 * updates pause playback once at each second that has a picture. Inserting an image draws a
 * labelled placeholder bitmap and places it into WordRichEditControl's document.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MouseEventArgs = Microsoft.AspNetCore.Components.Web.MouseEventArgs;
using EvvoTia.Properties;
using EvvoTia.Services;
using EvvoTia.ViewModels;

namespace EvvoTia.Pages
{
    /// <summary>
    /// All view state lives in private fields that OnJobUpdate resets. Rendering reads those
    /// fields, and handlers change them before a re-render through StateHasChanged or the event
    /// callback.
    /// </summary>
    public class AudioAndTicket : ComponentBase, IDisposable
    {
        /// <summary>
        /// Used for every audio action; each call names a JavaScript function, and playback state
        /// such as position and pause is queried from the browser rather than kept in this class.
        /// </summary>
        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// OnParametersSetAsync dereferences this before the first render, so it must not be null;
        /// it is also the route to MainForm, ApiService and WordRichEditControl.
        /// </summary>
        [Parameter]
        public NotificationService NotificationService { get; set; }

        /// <summary>
        /// Dropdown entries for the current job's pictures in display order; their
        /// AudioPositionInSecs values are also the seconds at which playback auto-pauses.
        /// </summary>
        private List<PictureModel> _pictures = new List<PictureModel>();
        private bool _showProofCheckBox;
        /// <summary>
        /// Feeds the checkbox's checked state and is reset to false on every job update;
        /// OnProofModeChanged writes MainForm.InProofMode and leaves this field unchanged.
        /// </summary>
        private bool _showProof;

        /// <summary>
        /// The Bootstrap class that hides the audio element, or an empty string to show it; always
        /// set together with _showAudioPlayer.
        /// </summary>
        private string _audioPlayerCss = "d-none";
        private bool _showAudioPlayer;
        /// <summary>
        /// Whole seconds at which playback has already paused for a picture in this job, so the
        /// repeated time-update events within that second, or replaying past it, do not pause again
        /// until the next job update clears the list.
        /// </summary>
        private List<int> _beepedAudioPositions = new List<int>();

        private bool _showPictureDropdown;
        /// <summary>
        /// Holds a PictureModel.Index value, not a position in _pictures.
        /// </summary>
        private int _selectedPictureIndex;

        /// <summary>
        /// Streams returned by the API plus any speed entries added locally; the same list object
        /// is handed to MainForm.JobStreams.
        /// </summary>
        List<JobStreamFullViewModel> _jobStreams = new List<JobStreamFullViewModel>();
        /// <summary>
        /// The stream currently chosen; other code reads it through
        /// NotificationService.GetJobStreamType.
        /// </summary>
        JobStreamType _jobStreamType;
        /// <summary>
        /// Copied from the most recent heartbeat response and controls the pending-ticket notice.
        /// </summary>
        bool _ticketPendingResponse;

        /// <summary>
        /// Sequence numbers are fixed per position in the markup so the renderer can match frames
        /// between renders; elements emitted inside loops reuse the same numbers on each iteration.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");

            // The audio element is emitted on every render and only hidden through
            // _audioPlayerCss, while the rewind and fast-forward buttons are added or removed
            // according to _showAudioPlayer.
            builder.OpenElement(4, "div");
            builder.OpenElement(5, "audio");
            builder.AddAttribute(6, "class", _audioPlayerCss);
            builder.AddAttribute(7, "id", "belvoViaAudioPlayer");
            builder.AddAttribute(8, "controls");
            builder.AddAttribute(9, "controlsList", "nodownload noplaybackrate nofullscreen");
            // onended and ontimeupdate drive the end-of-audio handling and the auto-pause at
            // picture positions.
            builder.AddAttribute(10, "onended", EventCallback.Factory.Create<EventArgs>(this, new Func<Task>(OnAudioEnded)));
            builder.AddAttribute(11, "ontimeupdate", EventCallback.Factory.Create<EventArgs>(this, new Func<Task>(OnAudioTimeUpdated)));
            builder.AddMarkupContent(12, "\r\n                Your browser does not support the audio element. Please contact Typist Support.\r\n            ");
            builder.CloseElement();

            if (_showAudioPlayer)
            {
                builder.OpenElement(13, "button");
                builder.AddAttribute(14, "type", "button");
                builder.AddAttribute(15, "class", "btn btn-primary btn-lg mt-1");
                builder.AddAttribute(16, "style", "vertical-align: top");
                builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(RewindAudio)));
                builder.AddMarkupContent(18, "<i class=\"fa-solid fa-backward\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(19, "\r\n                ");
                builder.OpenElement(20, "button");
                builder.AddAttribute(21, "type", "button");
                builder.AddAttribute(22, "class", "btn btn-primary btn-lg mt-1");
                builder.AddAttribute(23, "style", "vertical-align: top");
                builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(FastForwardAudio)));
                builder.AddMarkupContent(25, "<i class=\"fa-solid fa-forward\"></i>");
                builder.CloseElement();
            }

            builder.CloseElement();

            // Shown only for a regular job with audio; HandleTrainingJob keeps it hidden.
            if (_showProofCheckBox)
            {
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "form-check ml-5 mt-2");
                builder.OpenElement(28, "label");
                builder.AddAttribute(29, "class", "form-check-label");
                builder.OpenElement(30, "input");
                builder.AddAttribute(31, "class", "form-check-input");
                builder.AddAttribute(32, "type", "checkbox");
                builder.AddAttribute(33, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, new Action<ChangeEventArgs>(OnProofModeChanged)));
                builder.AddAttribute(34, "checked", _showProof);
                builder.CloseElement();
                builder.AddMarkupContent(35, " Proof\r\n                ");
                builder.CloseElement();
                builder.CloseElement();
            }

            if (_showPictureDropdown)
            {
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "ml-5");
                builder.OpenElement(38, "select");
                builder.AddAttribute(39, "class", "form-control");
                builder.AddAttribute(40, "style", "width: 300px; display:inline-block;");
                // Two-way binding: the select displays _selectedPictureIndex, and the binder
                // parses the chosen option back to int and stores it, which is what the Insert
                // Image button then reads.
                builder.AddAttribute(41, "value", BindConverter.FormatValue(_selectedPictureIndex));
                builder.AddAttribute(42, "onchange", EventCallback.Factory.CreateBinder(this, new Action<int>(value => _selectedPictureIndex = value), _selectedPictureIndex));
                builder.SetUpdatesAttributeName("value");

                foreach (PictureModel pm in _pictures)
                {
                    builder.OpenElement(43, "option");
                    // Option values are the segments' Index, so a selection maps to a PictureModel
                    // by Index rather than by list position.
                    builder.AddAttribute(44, "value", pm.Index);
                    builder.AddContent(45, pm.Text);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.AddMarkupContent(46, "\r\n                ");
                builder.OpenElement(47, "button");
                builder.AddAttribute(48, "type", "button");
                builder.AddAttribute(49, "class", "btn btn-primary");
                builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnInsertImageButtonClicked)));
                builder.AddContent(51, "Insert Image");
                builder.CloseElement();
                builder.AddMarkupContent(52, "\r\n                ");
                builder.OpenElement(53, "button");
                builder.AddAttribute(54, "type", "button");
                builder.AddAttribute(55, "class", "btn btn-outline-secondary ml-2");
                builder.AddAttribute(56, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnInsertAllImagesButtonClicked)));
                builder.AddContent(57, "Insert All Images");
                builder.CloseElement();
                builder.CloseElement();
            }

            // Requires a non-empty stream list and a MainForm.Job with positive length; a training
            // job alone does not meet the Job check.
            if (_jobStreams.Any() && NotificationService.MainForm.Job != null && NotificationService.MainForm.Job.JobLengthInSecs > 0)
            {
                builder.OpenElement(58, "div");
                builder.AddAttribute(59, "class", "ml-5");
                builder.AddMarkupContent(60, "<span>Job Stream:</span>\r\n                ");
                builder.OpenElement(61, "select");
                builder.AddAttribute(62, "class", "form-control");
                builder.AddAttribute(63, "style", "width: 150px; display:inline-block;");
                builder.AddAttribute(64, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, new Action<ChangeEventArgs>(OnJobStreamTypeChanged)));

                foreach (JobStreamFullViewModel jobStream in _jobStreams)
                {
                    // The HighQuality option is marked selected on every render; no value binding
                    // ties this select to _jobStreamType, which changes only in
                    // OnJobStreamTypeChanged.
                    bool selected = false;

                    if (jobStream.JobStreamType == JobStreamType.HighQuality)
                    {
                        selected = true;
                    }

                    builder.OpenElement(65, "option");
                    // Enum values render as their names, which is the form Enum.Parse reads back
                    // in OnJobStreamTypeChanged.
                    builder.AddAttribute(66, "value", jobStream.JobStreamType);
                    builder.AddAttribute(67, "selected", selected);
                    builder.AddContent(68, jobStream.JobStreamType);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            if (_ticketPendingResponse)
            {
                builder.OpenElement(69, "div");
                builder.AddAttribute(70, "class", "ml-5");
                builder.AddMarkupContent(71, "<span class=\"text-danger\">You have a pending ticket</span>\r\n                ");
                builder.OpenElement(72, "button");
                builder.AddAttribute(73, "class", "btn btn-warning");
                builder.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(ViewTicketButtonClicked)));
                builder.AddContent(75, "View Ticket");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs every time the parent sets parameters. Removing each handler before adding it keeps
        /// at most one subscription per handler across repeated calls, so Dispose can remove them
        /// all; the job view is then rebuilt from scratch.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            NotificationService.OnJobUpdate -= OnJobUpdate;
            NotificationService.OnJobUpdate += OnJobUpdate;
            NotificationService.GetAudioPositionInSecs -= GetAudioPositionInSecs;
            NotificationService.GetAudioPositionInSecs += GetAudioPositionInSecs;
            NotificationService.GetJobStreamType -= GetJobStreamType;
            NotificationService.GetJobStreamType += GetJobStreamType;
            NotificationService.OnHeartBeatUpdated -= OnHeartBeatUpdated;
            NotificationService.OnHeartBeatUpdated += OnHeartBeatUpdated;
            NotificationService.OnSetAudioPosition -= OnSetAudioPosition;
            NotificationService.OnSetAudioPosition += OnSetAudioPosition;
            NotificationService.OnFastForwardAudio -= OnFastForwardAudio;
            NotificationService.OnFastForwardAudio += OnFastForwardAudio;
            NotificationService.OnRewindAudio -= OnRewindAudio;
            NotificationService.OnRewindAudio += OnRewindAudio;
            NotificationService.OnPlayOrPauseAudio -= OnPlayOrPauseAudio;
            NotificationService.OnPlayOrPauseAudio += OnPlayOrPauseAudio;
            NotificationService.OnPauseAudio -= OnPauseAudio;
            NotificationService.OnPauseAudio += OnPauseAudio;
            NotificationService.IsAudioPaused -= IsAudioPaused;
            NotificationService.IsAudioPaused += IsAudioPaused;
            await OnJobUpdate();
        }

        /// <summary>
        /// Removes each handler added in OnParametersSetAsync so the service stops calling into
        /// this component once it is disposed.
        /// </summary>
        void IDisposable.Dispose()
        {
            NotificationService.OnJobUpdate -= OnJobUpdate;
            NotificationService.GetAudioPositionInSecs -= GetAudioPositionInSecs;
            NotificationService.GetJobStreamType -= GetJobStreamType;
            NotificationService.OnHeartBeatUpdated -= OnHeartBeatUpdated;
            NotificationService.OnSetAudioPosition -= OnSetAudioPosition;
            NotificationService.OnFastForwardAudio -= OnFastForwardAudio;
            NotificationService.OnRewindAudio -= OnRewindAudio;
            NotificationService.OnPlayOrPauseAudio -= OnPlayOrPauseAudio;
            NotificationService.OnPauseAudio -= OnPauseAudio;
            NotificationService.IsAudioPaused -= IsAudioPaused;
        }

        /// <summary>
        /// The service-raised handlers are async void, so the service's call returns without
        /// waiting for the JavaScript call to complete.
        /// </summary>
        private async void OnSetAudioPosition(int audioPositionInSecs)
        {
            await JSRuntime.InvokeAsync<string>("SetAudioPosition", audioPositionInSecs);
        }

        private async void OnFastForwardAudio(int seconds)
        {
            await JSRuntime.InvokeAsync<string>("FastForwardAudio", seconds);
        }

        private async void OnRewindAudio(int seconds)
        {
            await JSRuntime.InvokeAsync<string>("RewindAudio", seconds);
        }

        /// <summary>
        /// snapBackSeconds is passed through unchanged; the JavaScript function decides how to
        /// apply it.
        /// </summary>
        private async void OnPlayOrPauseAudio(int snapBackSeconds)
        {
            await JSRuntime.InvokeAsync<string>("PlayOrPauseAudio", snapBackSeconds);
        }

        private async void OnPauseAudio()
        {
            await JSRuntime.InvokeAsync<string>("PauseAudio");
        }

        /// <summary>
        /// A requeued job needs a full reload, and OnJobUpdate also re-renders; otherwise only the
        /// ticket notice may have changed, so a re-render is enough.
        /// </summary>
        private async void OnHeartBeatUpdated()
        {
            _ticketPendingResponse = NotificationService.MainForm.LastHeartbeatResponse.TicketPendingResponse;

            if (NotificationService.MainForm.LastHeartbeatResponse.CurrentJobHasBeenRequeued)
            {
                await OnJobUpdate();
            }
            else
            {
                StateHasChanged();
            }
        }

        /// <summary>
        /// Resets all job-dependent state before loading, so nothing from the previous job carries
        /// over: the player is reinitialised with an empty URL, and the beep list and pictures are
        /// cleared. A training job takes precedence over a regular job; if neither exists, the
        /// player, picture and proof controls stay hidden.
        /// </summary>
        private async Task OnJobUpdate()
        {
            _showAudioPlayer = false;
            _audioPlayerCss = "d-none";
            _showPictureDropdown = false;
            _showProofCheckBox = false;
            _showProof = false;
            _beepedAudioPositions.Clear();
            _pictures.Clear();
            string emptyFileUrl = "";
            await JSRuntime.InvokeAsync<string>("InitializeAudioPlayer", emptyFileUrl);

            if (NotificationService.MainForm.TypistTrainingJob != null)
            {
                await HandleTrainingJob();
            }
            else if (NotificationService.MainForm.Job != null)
            {
                await HandleJob();
            }

            // Preselects the first picture so that _selectedPictureIndex matches the option the
            // dropdown shows before the user picks one.
            if (_pictures.Any())
            {
                _selectedPictureIndex = _pictures.First().Index;
                _showPictureDropdown = true;
            }

            StateHasChanged();
        }

        /// <summary>
        /// Shows the player only when RawAudioLength is positive and never shows the proof
        /// checkbox; the picture labels are built by the same scheme as HandleJob.
        /// </summary>
        private async Task HandleTrainingJob()
        {
            int lastAudioPosition = -1;
            int imageNumber = 0;
            int imageIndex = 0;
            _showProofCheckBox = false;

            if (NotificationService.MainForm.TypistTrainingJob.TrainingJob.RawAudioLength > 0)
            {
                _showAudioPlayer = true;
                _audioPlayerCss = "";
                // Replaces every occurrence of wma in the URL with mp3, so the player loads the
                // mp3 form of the file.
                string fileUrl = NotificationService.MainForm.TypistTrainingJob.TrainingJob.FileUrl.Replace("wma", "mp3");
                await JSRuntime.InvokeAsync<string>("InitializeAudioPlayer", fileUrl);
            }
            else
            {
                _showAudioPlayer = false;
                _audioPlayerCss = "d-none";
            }

            // Images are numbered by distinct audio position in iteration order, which here is
            // Index order, and consecutive segments at the same second get a suffix. For example,
            // positions 10, 10 and 25 give Image 1.1 00:00:10, Image 1.2 00:00:10 and Image 2
            // 00:00:25.
            foreach (TrainingJobPictureSegmentFullViewModel picture in NotificationService.MainForm.TypistTrainingJob.TrainingJob.TrainingJobPictureSegments.OrderBy(x => x.Index))
            {
                TimeSpan ts = TimeSpan.FromSeconds(picture.AudioPositionInSecs);
                string text;
                string imageNumberAndIndex;

                // lastAudioPosition starts at -1, so a first segment at second 0 still opens image
                // 1.
                if (picture.AudioPositionInSecs != lastAudioPosition)
                {
                    imageNumber++;
                    imageIndex = 0;

                    // Counting over the whole list decides whether the first image at this second
                    // is labelled .1; later images at the same second take the else branch and
                    // raise the suffix.
                    if (NotificationService.MainForm.TypistTrainingJob.TrainingJob.TrainingJobPictureSegments.Count(x => x.AudioPositionInSecs == picture.AudioPositionInSecs) > 1)
                    {
                        imageIndex++;
                        imageNumberAndIndex = $"{imageNumber}.{imageIndex}";
                        text = "Image " + imageNumberAndIndex + " " + ts.ToString(@"hh\:mm\:ss");
                    }
                    else
                    {
                        imageNumberAndIndex = $"{imageNumber}";
                        text = $"Image {imageNumber} {ts.ToString(@"hh\:mm\:ss")}";
                    }
                }
                else
                {
                    imageIndex++;
                    imageNumberAndIndex = $"{imageNumber}.{imageIndex}";
                    text = "Image " + imageNumberAndIndex + " " + ts.ToString(@"hh\:mm\:ss");
                }

                // ImageNumberAndIndex becomes the text drawn on the placeholder, and
                // AudioPositionInSecs drives the auto-pause.
                _pictures.Add(new PictureModel
                {
                    Index = picture.Index,
                    Text = text,
                    ImageNumberAndIndex = imageNumberAndIndex,
                    IsLandscape = picture.IsLandscape,
                    AudioPositionInSecs = picture.AudioPositionInSecs
                });

                lastAudioPosition = picture.AudioPositionInSecs;
            }
        }

        /// <summary>
        /// Loads a regular job: it fetches streams and picture segments from the API, loads the
        /// HighQuality stream if there is one, and positions the player for resumed work.
        /// </summary>
        private async Task HandleJob()
        {
            int lastAudioPosition = -1;
            int imageNumber = 0;
            int imageIndex = 0;

            if (NotificationService.MainForm.Job.JobLengthInSecs > 0)
            {
                _showProofCheckBox = true;
                _showAudioPlayer = true;
                _audioPlayerCss = "";
            }
            else
            {
                _showProofCheckBox = false;
                _showAudioPlayer = false;
                _audioPlayerCss = "d-none";
            }

            // Normal stays selected when no HighQuality stream is returned, and in that case no
            // file is loaded into the player here.
            _jobStreamType = JobStreamType.Normal;
            _jobStreams = await NotificationService.ApiService.GetJobStreams();

            if (NotificationService.MainForm.Job.JobLengthInSecs > 0)
            {
                // When the API list has no Faster_120 entry, the seven speed variants are appended
                // locally without a FileUrl; choosing one only changes the playback rate of the
                // loaded file in OnJobStreamTypeChanged.
                if (_jobStreams.Any(x => x.JobStreamType == JobStreamType.Faster_120) == false)
                {
                    _jobStreams.Add(new JobStreamFullViewModel { JobStreamType = JobStreamType.Faster_110 });
                    _jobStreams.Add(new JobStreamFullViewModel { JobStreamType = JobStreamType.Faster_120 });
                    _jobStreams.Add(new JobStreamFullViewModel { JobStreamType = JobStreamType.Faster_150 });
                    _jobStreams.Add(new JobStreamFullViewModel { JobStreamType = JobStreamType.Faster_180 });
                    _jobStreams.Add(new JobStreamFullViewModel { JobStreamType = JobStreamType.Faster_200 });
                    _jobStreams.Add(new JobStreamFullViewModel { JobStreamType = JobStreamType.Slower_50 });
                    _jobStreams.Add(new JobStreamFullViewModel { JobStreamType = JobStreamType.Slower_80 });
                }
            }

            // MainForm receives the same list, including the locally added entries.
            NotificationService.MainForm.JobStreams = _jobStreams;
            JobStreamFullViewModel highQualityStream = _jobStreams.FirstOrDefault(x => x.JobStreamType == JobStreamType.HighQuality);

            if (highQualityStream != null)
            {
                _jobStreamType = JobStreamType.HighQuality;
                await JSRuntime.InvokeAsync<string>("InitializeAudioPlayer", highQualityStream.FileUrl);

                // Resumes at the last typed second only for a partial job still assigned to the
                // typist; every other job starts at 0.
                int seconds = NotificationService.MainForm.Job.IsPartialJob && NotificationService.MainForm.Job.JobStatus == JobStatus.AssignedToTypist ? NotificationService.MainForm.Job.LastAudioPositionTypedInSecs : 0;
                await JSRuntime.InvokeAsync<string>("SetAudioPosition", seconds);
            }

            List<JobPictureSegmentFullViewModel> jobPictureSegments = await NotificationService.ApiService.GetJobPictureSegments();

            // Ordered by audio position. OrderBy is stable, so segments at the same second keep
            // the API order and receive the suffixes .1, .2 and so on in that order.
            foreach (JobPictureSegmentFullViewModel picture in jobPictureSegments.OrderBy(x => x.AudioPositionInSecs))
            {
                TimeSpan ts = TimeSpan.FromSeconds(picture.AudioPositionInSecs);
                string text;
                string imageNumberAndIndex;

                if (picture.AudioPositionInSecs != lastAudioPosition)
                {
                    imageNumber++;
                    imageIndex = 0;

                    if (jobPictureSegments.Count(x => x.AudioPositionInSecs == picture.AudioPositionInSecs) > 1)
                    {
                        imageIndex++;
                        imageNumberAndIndex = $"{imageNumber}.{imageIndex}";
                        text = "Image " + imageNumberAndIndex + " " + ts.ToString(@"hh\:mm\:ss");
                    }
                    else
                    {
                        imageNumberAndIndex = $"{imageNumber}";
                        text = $"Image {imageNumber} {ts.ToString(@"hh\:mm\:ss")}";
                    }
                }
                else
                {
                    imageIndex++;
                    imageNumberAndIndex = $"{imageNumber}.{imageIndex}";
                    text = "Image " + imageNumberAndIndex + " " + ts.ToString(@"hh\:mm\:ss");
                }

                _pictures.Add(new PictureModel
                {
                    Index = picture.Index,
                    Text = text,
                    ImageNumberAndIndex = imageNumberAndIndex,
                    IsLandscape = picture.IsLandscape,
                    AudioPositionInSecs = picture.AudioPositionInSecs
                });

                lastAudioPosition = picture.AudioPositionInSecs;
            }
        }

        /// <summary>
        /// Supplied to other code through NotificationService.GetJobStreamType.
        /// </summary>
        private JobStreamType GetJobStreamType()
        {
            return _jobStreamType;
        }

        /// <summary>
        /// Truncates the player's double position to whole seconds, so 12.9 becomes 12. Any interop
        /// failure yields 0 instead of throwing, and callers cannot tell a failure from the start
        /// of the audio.
        /// </summary>
        private async Task<int> GetAudioPositionInSecs()
        {
            try
            {
                return (int)await JSRuntime.InvokeAsync<double>("GetAudioPositionInSecs");
            }
            catch (Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// The toolbar buttons use a fixed 5-second step, while the service-driven handlers take
        /// the step as an argument.
        /// </summary>
        private async Task FastForwardAudio()
        {
            int seconds = 5;
            await JSRuntime.InvokeAsync<string>("FastForwardAudio", seconds);
        }

        private async Task RewindAudio()
        {
            int seconds = 5;
            await JSRuntime.InvokeAsync<string>("RewindAudio", seconds);
        }

        /// <summary>
        /// Runs on every timeupdate event. When the current whole second matches a picture and has
        /// not been handled yet, it pauses playback, plays the image notification on the form's
        /// thread and records the second so that picture does not pause playback again.
        /// </summary>
        private async Task OnAudioTimeUpdated()
        {
            int audioPositionInSecs = await GetAudioPositionInSecs();

            if (_beepedAudioPositions.Contains(audioPositionInSecs))
            {
                return;
            }

            if (_pictures.Any(x => x.AudioPositionInSecs == audioPositionInSecs))
            {
                await JSRuntime.InvokeAsync<string>("PauseAudio");

                // BeginInvoke queues the sound on the form's thread and returns at once, so this
                // handler does not wait for it to finish.
                NotificationService.MainForm.BeginInvoke(new MethodInvoker(async () =>
                {
                    await Utility.PlayNotification(NotificationType.Image);
                }));

                _beepedAudioPositions.Add(audioPositionInSecs);
            }
        }

        /// <summary>
        /// Flags the end of audio on MainForm, beeps and moves the player back to 0.
        /// </summary>
        private async Task OnAudioEnded()
        {
            NotificationService.MainForm.ReachedEndOfAudio = true;

            System.Media.SystemSounds.Beep.Play();

            int audioPositionInSecs = 0;
            await JSRuntime.InvokeAsync<string>("SetAudioPosition", audioPositionInSecs);
        }

        /// <summary>
        /// First throws if no picture has the selected Index. The dropdown only renders when
        /// _pictures is non-empty, and OnJobUpdate preselects the first Index, so a match exists
        /// while the list is unchanged.
        /// </summary>
        private void OnInsertImageButtonClicked()
        {
            PictureModel pm = _pictures.First(x => x.Index == _selectedPictureIndex);
            InsertPlaceholderPicture(pm.ImageNumberAndIndex, pm.Index, pm.IsLandscape);
        }

        /// <summary>
        /// Inserts one placeholder per picture in dropdown order, each at the caret with its own
        /// surrounding paragraph appends.
        /// </summary>
        private void OnInsertAllImagesButtonClicked()
        {
            foreach (PictureModel pm in _pictures)
            {
                InsertPlaceholderPicture(pm.ImageNumberAndIndex, pm.Index, pm.IsLandscape);
            }
        }

        /// <summary>
        /// Draws text centred on a copy of the landscape or portrait placeholder and inserts the
        /// result into the editor document at the caret. The picture index is written into the red
        /// channel of a marker line at the top-left corner, so it must lie between 0 and 255 or
        /// Color.FromArgb throws ArgumentException.
        /// </summary>
        private void InsertPlaceholderPicture(string text, int index, bool isLandscape)
        {
            Bitmap bitmap;

            if (isLandscape)
            {
                // The Bitmap constructor makes a new image from the resource, and drawing happens
                // on that copy.
                bitmap = new Bitmap(Resources.ImagePlaceholder_Landscape);
            }
            else
            {
                bitmap = new Bitmap(Resources.ImagePlaceholder_Portrait);
            }

            Graphics graphics = Graphics.FromImage(bitmap);
            using Font f = new(
                "Arial",
                72,
                FontStyle.Bold);

            // Centres horizontally by measured width; vertically it subtracts half of the 72 point
            // size as an estimate of the text height. For example, an 800-pixel-wide bitmap and
            // 200-pixel-wide text give x = 400 - 100 = 300.
            int width = (int)graphics.MeasureString(text, f).Width;
            int x = (bitmap.Width / 2) - (width / 2);
            int y = (bitmap.Height / 2) - (72 / 2);

            using SolidBrush textBrush = new SolidBrush(Color.Black);
            graphics.DrawString(text,
                f,
                textBrush,
                x,
                y);
            
            // Red carries the index and green and blue are 0; the line runs from (0,0) to (0,1).
            Color indexColor = Color.FromArgb(index, 0, 0);
            using SolidBrush lineBrush = new SolidBrush(indexColor);
            using Pen linePen = new Pen(lineBrush);
            graphics.DrawLine(linePen, 0, 0, 0, 1);

            // Pushes any pending drawing to the bitmap before it is saved.
            graphics.Flush();

            MemoryStream memoryStream = new();

            try
            {
                // BMP is uncompressed, so the marker's exact colour is kept in the saved image.
                bitmap.Save(memoryStream, ImageFormat.Bmp);

                using System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);

                // BeginUpdate and EndUpdate batch the edits; the image is inserted at
                // CaretPosition between two paragraph appends.
                NotificationService.WordRichEditControl.Document.BeginUpdate();
                NotificationService.WordRichEditControl.Document.Paragraphs.Append();
                NotificationService.WordRichEditControl.Document.Images.Insert(NotificationService.WordRichEditControl.Document.CaretPosition, image);
                NotificationService.WordRichEditControl.Document.Paragraphs.Append();
                NotificationService.WordRichEditControl.Document.EndUpdate();
            }
            finally
            {
                // The image read by FromStream is disposed at the end of the try block, before the
                // stream it came from is closed here.
                memoryStream.Dispose();
                graphics.Dispose();
                bitmap.Dispose();
            }
        }

        /// <summary>
        /// The checkbox change value is parsed back from its text; only MainForm.InProofMode is
        /// updated.
        /// </summary>
        private void OnProofModeChanged(ChangeEventArgs e)
        {
            bool inProofMode = bool.Parse(e.Value.ToString());
            NotificationService.MainForm.InProofMode = inProofMode;
        }


        /// <summary>
        /// Keeps the previous selection so that leaving No_Silence can reload the HighQuality file.
        /// No_Silence plays its own file, and every other type plays the HighQuality file at a rate
        /// chosen below.
        /// </summary>
        private async void OnJobStreamTypeChanged(ChangeEventArgs e)
        {
            JobStreamType jobStreamType = _jobStreamType;
            _jobStreamType = Enum.Parse<JobStreamType>(e.Value.ToString());

            if (_jobStreamType == JobStreamType.No_Silence)
            {
                JobStreamFullViewModel jobStreamFullViewModel = _jobStreams.FirstOrDefault(x => x.JobStreamType == JobStreamType.No_Silence);
                if (jobStreamFullViewModel != null)
                {
                    await JSRuntime.InvokeAsync<string>("InitializeAudioPlayer", jobStreamFullViewModel.FileUrl);
                }
            }
            else
            {
                if (jobStreamType == JobStreamType.No_Silence)
                {
                    // First throws if the list has no HighQuality entry.
                    JobStreamFullViewModel jobStreamFullViewModel = _jobStreams.First(x => x.JobStreamType == JobStreamType.HighQuality);
                    await JSRuntime.InvokeAsync<string>("InitializeAudioPlayer", jobStreamFullViewModel.FileUrl);
                }

                // Types without a case, such as Normal and HighQuality, play at rate 1;
                // Faster_150, for example, sets 1.5.
                double playBackRate = 1;

                switch (_jobStreamType)
                {
                    case JobStreamType.Slower_50:
                        playBackRate = .5d;
                        break;

                    case JobStreamType.Slower_80:
                        playBackRate = .8d;
                        break;

                    case JobStreamType.Faster_120:
                        playBackRate = 1.2d;
                        break;

                    case JobStreamType.Faster_150:
                        playBackRate = 1.5d;
                        break;

                    case JobStreamType.Faster_110:
                        playBackRate = 1.1d;
                        break;

                    case JobStreamType.Faster_180:
                        playBackRate = 1.8d;
                        break;

                    case JobStreamType.Faster_200:
                        playBackRate = 2d;
                        break;
                }

                await JSRuntime.InvokeAsync<string>("SetPlayBackRate", playBackRate);
            }
        }

        /// <summary>
        /// Closes the media player through BeginInvoke on the form's thread, then switches the main
        /// form to its tickets tab. Because the close is queued, it may run after the tab switch.
        /// </summary>
        private void ViewTicketButtonClicked()
        {
            NotificationService.MainForm.BeginInvoke(new MethodInvoker(() =>
            {
                Utility.CloseMediaPlayer();
            }));

            NotificationService.MainForm.ShowTicketsTab();
        }


        /// <summary>
        /// Supplied through NotificationService.IsAudioPaused; any interop failure is reported as
        /// not paused.
        /// </summary>
        private async Task<bool> IsAudioPaused()
        {
            try
            {
                return await JSRuntime.InvokeAsync<bool>("IsAudioPaused");
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// One dropdown entry. Index identifies the segment and is the option value, Text is the
        /// visible label, and ImageNumberAndIndex is the text drawn on the placeholder.
        /// </summary>
        private class PictureModel
        {
            public int Index { get; set; }
            public string Text { get; set; }
            public string ImageNumberAndIndex { get; set; }
            public bool IsLandscape { get; set; }
            public int AudioPositionInSecs { get; set; }
        }
    }
}

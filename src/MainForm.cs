/*
 * The program's main window. The constructor wires the NotificationService that every page shares
 * (this form, the ApiService the login used, the editors and the PDF viewer), opens the local
 * repositories and shows the login dialog before the window; cancelling the login ends the
 * program. The pages run in BlazorWebViews on the tabs; the job tabs come and go with the job
 * (SetupJob, SetupTrainingJob, RemoveTabs, ResetTabs). A heartbeat timer reports the job's audio
 * progress and raises HeartBeatUpdated with the answer; an autosave timer keeps the draft of the
 * open job in SQLite, as do Not At Work, logout and closing the window.
 */
using DevExpress.XtraRichEdit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using EvvoTia.Models;
using EvvoTia.Pages;
using EvvoTia.Repositories;
using EvvoTia.Services;
using EvvoTia.ViewModels;

namespace EvvoTia
{
    public partial class MainForm : Form
    {
        private readonly NotificationService _notificationService;
        private readonly HttpClient _httpClient = new HttpClient();
        private bool _closing;

        public TypistFullViewModel Typist { get; private set; }
        public JobFullViewModel? Job { get; set; }
        public TypistTrainingJobFullViewModel? TypistTrainingJob { get; set; }
        public bool DocumentLoaded { get; set; }
        public TypistEventType CurrentTypistStatus { get; set; } = TypistEventType.NotAtWork;
        public TypistHeartbeatResponseViewModel LastHeartbeatResponse { get; private set; }
        public TypistFullViewModel? SelectedTrainee { get; private set; }
        public TypistTrainingJobFullViewModel? SelectedTrainingJob { get; set; }
        public object LockObject { get; } = new object();

        public DocumentMetadataRepository? DocumentMetadataRepository { get; }
        public UserMetadataRepository UserMetadataRepository { get; } = new UserMetadataRepository();
        public AutoCorrectRepository AutoCorrectRepository { get; } = new AutoCorrectRepository();
        public CustomDictionaryRepository CustomDictionaryRepository { get; } = new CustomDictionaryRepository();
        public FootPedalMetadataRepository FootPedalMetadataRepository { get; } = new FootPedalMetadataRepository();

        public string AzureBlobConnection { get; } = Environment.GetEnvironmentVariable("EVVOTIA_AZURE_BLOB_CONNECTION") ?? "UseDevelopmentStorage=true";
        public string TypistAppServiceUrl { get; private set; }
        public bool AutoPauseWhileTyping { get; set; }

        public bool ReachedEndOfAudio { get; set; }
        public bool InProofMode { get; set; }
        public List<JobStreamFullViewModel> JobStreams { get; set; } = new List<JobStreamFullViewModel>();
        public TranscriptModel? TranscriptModel { get; set; }
        public Dictionary<int, int> DocumentPositionToAudioPositionInSecsMap { get; set; } = new Dictionary<int, int>();
        public Dictionary<string, int> WordToAudioPositionInSecsMap { get; set; } = new Dictionary<string, int>();
        public FootPedalModel? FootPedal { get; private set; }
        public FootPedalMetadataModel? FootPedalMetadataModel { get; set; }
        public NotesForm? NotesForm { get; set; }
        public List<string> ClipboardHistory { get; } = new List<string>();
        public int DocumentLastCaretPosition { get; private set; }

        public MainForm()
        {
            InitializeComponent();

            if (!string.IsNullOrEmpty(Utility.GetDatabaseFilePath()))
            {
                DocumentMetadataRepository = new DocumentMetadataRepository();
            }

            _notificationService = new NotificationService
            {
                MainForm = this,
                ApiService = new ApiService(),
                WordRichEditControl = wordRichEditControl,
                RatingsRichEditControl = ratingsRichEditControl,
                TrainingJobRichEditControl = trainingJobRichEditControl,
                WordPdfViewer = wordPdfViewer
            };

            using (var loginForm = new LoginForm(_notificationService.ApiService))
            {
                if (loginForm.ShowDialog() != DialogResult.OK)
                {
                    Environment.Exit(0);
                }
                Typist = loginForm.LoginModel.Typist;
                TypistAppServiceUrl = loginForm.LoginModel.Environment == EvlaLinEnvironment.Development
                    ? Environment.GetEnvironmentVariable("EVVOTIA_TYPIST_APP_DEV_URL") ?? "https://typist-dev.transcribe.example"
                    : Environment.GetEnvironmentVariable("EVVOTIA_TYPIST_APP_URL") ?? "https://typist.transcribe.example";
            }

            Text = $"EvvoTia - {Typist.User.FirstName} {Typist.User.LastName}";
            var userMetadata = UserMetadataRepository.Get();
            AutoPauseWhileTyping = userMetadata?.AutoPauseWhileTyping ?? false;
            FootPedalMetadataModel = FootPedalMetadataRepository.Get() ?? new FootPedalMetadataModel
            {
                Button0PedalType = PedalType.Rewind,
                Button1PedalType = PedalType.PlayOrPause,
                Button2PedalType = PedalType.Forward,
                PedalBackSeconds = 3,
                PedalForwardSeconds = 3
            };

            HostComponent<Status>(statusBlazorWebView);
            HostComponent<AudioAndTicket>(audioAndTicketBlazorWebView);
            HostComponent<WordOptions>(wordOptionsBlazorWebView);
            HostComponent<Instructions>(instructionsBlazorWebView);
            HostComponent<WordList>(wordListBlazorWebView);
            HostComponent<EvlaLinWordList>(evlaLinWordListBlazorWebView);
            HostComponent<GrammarChecker>(grammarCheckerBlazorWebView);
            HostComponent<JobInformation>(jobInformationBlazorWebView);
            HostComponent<JobSubmission>(jobSubmissionBlazorWebView);
            HostComponent<Templates>(templatesBlazorWebView);
            HostComponent<AddressBook>(addressBookBlazorWebView);
            HostComponent<Tickets>(ticketsBlazorWebView);
            HostComponent<TrainingJobs>(trainingJobsBlazorWebView);
            HostComponent<TypistTrainingJobs>(typistTrainingJobsBlazorWebView);
            HostComponent<TrainingJobSideNav>(trainingJobSideNavBlazorWebView);
            HostComponent<Settings>(settingsBlazorWebView);
            HostComponent<Admin>(adminBlazorWebView);

            SetWordDocumentTheme(userMetadata?.WordDocumentTheme ?? WordDocumentTheme.Default);
            SetZoomSettings();
            SetDocumentsContainerOrientation(userMetadata?.DocumentsContainerOrientation ?? DocumentsContainerOrientation.Vertical);
            ResetTabs();
            heartbeatTimer.Start();
            autoSaveTimer.Start();
        }

        private void HostComponent<TComponent>(BlazorWebView blazorWebView) where TComponent : IComponent
        {
            var serviceCollection = new ServiceCollection();
            serviceCollection.AddWindowsFormsBlazorWebView();
            serviceCollection.AddScoped<TimezoneService>();
            blazorWebView.HostPage = "wwwroot\\index.html";
            blazorWebView.Services = serviceCollection.BuildServiceProvider();
            blazorWebView.RootComponents.Add<TComponent>("#app", new Dictionary<string, object?>
            {
                { nameof(NotificationService), _notificationService }
            });
        }

        private void ShowTabs(params TabPage[] tabPages)
        {
            foreach (var tabPage in tabPages)
            {
                if (!mainTabControl.TabPages.Contains(tabPage))
                {
                    mainTabControl.TabPages.Add(tabPage);
                }
            }
        }

        public void RemoveTabs()
        {
            foreach (var tabPage in new[] { wordTabPage, jobInformationTabPage, jobSubmissionTabPage, templatesTabPage, addressBookTabPage, trainingJobReviewTabPage })
            {
                mainTabControl.TabPages.Remove(tabPage);
            }
        }

        public void ResetTabs()
        {
            RemoveTabs();
            ShowTabs(statusTabPage, ticketsTabPage);
            if (Typist.TypistType == TypistType.Trainee)
            {
                ShowTabs(trainingJobsTabPage);
            }
            if (Typist.IsAdmin)
            {
                ShowTabs(typistTrainingJobsTabPage);
            }
            ShowTabs(settingsTabPage);
            if (Typist.IsAdmin)
            {
                ShowTabs(adminTabPage);
            }
            mainTabControl.SelectedTab = statusTabPage;
        }

        public void SetupJob()
        {
            ShowTabs(wordTabPage, jobInformationTabPage, jobSubmissionTabPage, templatesTabPage, addressBookTabPage);
            mainTabControl.TabPages.Remove(wordTabPage);
            mainTabControl.TabPages.Insert(1, wordTabPage);
            SetRatingFormVisibility(Job != null && Utility.ShowRatingTab(_notificationService));
            mainTabControl.SelectedTab = wordTabPage;
            _notificationService.JobUpdate();
        }

        public void SetupTrainingJob()
        {
            ShowTabs(wordTabPage, jobSubmissionTabPage, templatesTabPage);
            mainTabControl.TabPages.Remove(wordTabPage);
            mainTabControl.TabPages.Insert(1, wordTabPage);
            mainTabControl.SelectedTab = wordTabPage;
            _notificationService.JobUpdate();
        }

        public void SetSelectedTabToWordPage()
        {
            mainTabControl.SelectedTab = wordTabPage;
        }

        public void ShowTicketsTab()
        {
            mainTabControl.SelectedTab = ticketsTabPage;
        }

        public void ShowTrainingJobsTab()
        {
            mainTabControl.TabPages.Remove(trainingJobReviewTabPage);
            mainTabControl.SelectedTab = Typist.IsAdmin ? typistTrainingJobsTabPage : trainingJobsTabPage;
        }

        public async Task SetSelectedTrainingJob(TypistFullViewModel trainee, TypistTrainingJobFullViewModel trainingJob)
        {
            SelectedTrainee = trainee;
            SelectedTrainingJob = trainingJob;
            trainingJobRichEditControl.LoadDocument(await _httpClient.GetByteArrayAsync(trainingJob.DocumentUrl));
            ShowTabs(trainingJobReviewTabPage);
            mainTabControl.SelectedTab = trainingJobReviewTabPage;
            _notificationService.SelectedTrainingJobChanged();
        }

        // The side panel shows one of the PDF, the rating form and the grammar check at a time.
        private void ShowSidePanel(Control control, bool visible)
        {
            foreach (Control sidePanelControl in documentsSplitContainer.Panel2.Controls)
            {
                sidePanelControl.Visible = visible && sidePanelControl == control;
            }
            documentsSplitContainer.Panel2Collapsed = !visible && !documentsSplitContainer.Panel2.Controls.Cast<Control>().Any(x => x != control && x.Visible);
        }

        public void SetPdfVisibility(bool visible) => ShowSidePanel(wordPdfViewer, visible);

        public void SetRatingFormVisibility(bool visible) => ShowSidePanel(ratingsRichEditControl, visible);

        public void SetGrammarCheckVisibility(bool visible) => ShowSidePanel(grammarCheckerBlazorWebView, visible);

        public void SetInstructionsVisibility(bool visible)
        {
            instructionsBlazorWebView.Visible = visible;
        }

        public void SetWordListVisibility(bool visible)
        {
            wordListsPanel.Visible = visible;
        }

        public void SetDocumentsContainerOrientation(DocumentsContainerOrientation orientation)
        {
            documentsSplitContainer.Orientation = orientation == DocumentsContainerOrientation.Vertical ? Orientation.Vertical : Orientation.Horizontal;
        }

        public void SetWordDocumentTheme(WordDocumentTheme theme)
        {
            var backColor = theme == WordDocumentTheme.Black ? Color.Black : theme == WordDocumentTheme.DarkGrey ? Color.FromArgb(64, 64, 64) : Color.White;
            foreach (var richEditControl in new[] { wordRichEditControl, ratingsRichEditControl, trainingJobRichEditControl })
            {
                richEditControl.BackColor = backColor;
                richEditControl.ForeColor = theme == WordDocumentTheme.Default ? Color.Black : Color.White;
            }
        }

        public void SetZoomSettings()
        {
            var zoomFactor = UserMetadataRepository.Get()?.ZoomFactor ?? 0;
            if (zoomFactor > 0)
            {
                wordRichEditControl.ActiveView.ZoomFactor = (float)zoomFactor;
            }
        }

        public int GetActualWordCount(RichEditControl richEditControl)
        {
            return Utility.GetWordCount(richEditControl.Document.GetText(richEditControl.Document.Range));
        }

        // Words from the word lists come as plain text or with an underlined part in <u>…</u>.
        public void AddWordToDocument(string word)
        {
            var document = wordRichEditControl.Document;
            document.BeginUpdate();
            var parts = word.Split(new[] { "<u>", "</u>" }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length == 0)
                {
                    continue;
                }
                var range = document.InsertText(document.CaretPosition, parts[i]);
                var characterProperties = document.BeginUpdateCharacters(range);
                characterProperties.Underline = i % 2 == 1 ? DevExpress.XtraRichEdit.API.Native.UnderlineType.Single : DevExpress.XtraRichEdit.API.Native.UnderlineType.None;
                document.EndUpdateCharacters(characterProperties);
                document.CaretPosition = range.End;
            }
            document.EndUpdate();
            SetSelectedTabToWordPage();
            wordRichEditControl.Focus();
        }

        public void ShowAutoCorrectForm(string replace)
        {
            new AutoCorrectForm(_notificationService, replace).Show();
        }

        public void ReloadAutoCorrectSettings()
        {
        }

        public void ReloadCustomDictionary()
        {
        }

        public void AutoSaveDocument()
        {
            if (!DocumentLoaded || DocumentMetadataRepository == null || (Job == null && TypistTrainingJob == null))
            {
                return;
            }

            try
            {
                var documentMetadata = TypistTrainingJob != null
                    ? DocumentMetadataRepository.GetByTypistTrainingJobId(TypistTrainingJob.Id)
                    : DocumentMetadataRepository.GetByJobId(Job.Id);
                bool isNew = documentMetadata == null;
                documentMetadata ??= new DocumentMetadata
                {
                    JobId = TypistTrainingJob == null ? Job.Id : null,
                    TypistTrainingJobId = TypistTrainingJob?.Id,
                    CreatedDate = DateTime.UtcNow,
                    Filename = (TypistTrainingJob == null ? Job.JobIdentifier : TypistTrainingJob.CustomFileName) + ".docx"
                };

                documentMetadata.DocumentBytes = wordRichEditControl.SaveDocument(DocumentFormat.OpenXml);
                if (Job != null && TypistTrainingJob == null && Utility.ShowRatingTab(_notificationService))
                {
                    documentMetadata.RatingFormDocumentBytes = ratingsRichEditControl.SaveDocument(DocumentFormat.OpenXml);
                }
                documentMetadata.CommentsToProofreader = _notificationService.GetCommentsForProofreader?.Invoke();
                lock (LockObject)
                {
                    documentMetadata.AudioMapJsonString = JsonConvert.SerializeObject(new AudioMap
                    {
                        DocumentPositionToAudioPositionInSecsMap = DocumentPositionToAudioPositionInSecsMap,
                        WordToAudioPositionInSecsMap = WordToAudioPositionInSecsMap
                    });
                    documentMetadata.AiTranscriptJsonString = TranscriptModel == null ? null : JsonConvert.SerializeObject(TranscriptModel);
                }
                documentMetadata.UpdatedDate = DateTime.UtcNow;

                if (isNew)
                {
                    DocumentMetadataRepository.Create(documentMetadata);
                }
                else
                {
                    DocumentMetadataRepository.Update(documentMetadata);
                }
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(Typist.User.EmailAddress, ex, Job?.JobIdentifier);
            }
        }

        private void autoSaveTimer_Tick(object sender, EventArgs e)
        {
            AutoSaveDocument();
        }

        private async void heartbeatTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                int audioPositionInSecs = 0;
                if (Job != null && _notificationService.GetAudioPositionInSecs != null)
                {
                    audioPositionInSecs = await _notificationService.GetAudioPositionInSecs();
                    await _notificationService.ApiService.UpdateCurrentJobProgress(audioPositionInSecs);
                }

                var response = await _notificationService.ApiService.UpdateHeartBeat(new TypistHeartbeatViewModel
                {
                    AudioPercentage = Job?.JobLengthInSecs > 0 ? Math.Min(100, audioPositionInSecs * 100 / Job.JobLengthInSecs) : 0,
                    JobId = Job?.Id,
                    TypistTrainingJobId = TypistTrainingJob?.Id,
                    BelvoViaVersion = Application.ProductVersion
                });
                if (response != null)
                {
                    LastHeartbeatResponse = response;
                    _notificationService.HeartBeatUpdated();
                }

                foreach (var broadcast in await _notificationService.ApiService.GetLatestTypistBroadcasts() ?? new List<TypistBroadcastFullViewModel>())
                {
                    MessageBox.Show(broadcast.Message, broadcast.Subject);
                }
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(Typist.User.EmailAddress, ex);
            }
        }

        // Closing the window logs out: the draft is saved and the typist is reported Not At Work.
        private async void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_closing)
            {
                return;
            }
            e.Cancel = true;
            _closing = true;
            heartbeatTimer.Stop();
            autoSaveTimer.Stop();
            AutoSaveDocument();
            try
            {
                await _notificationService.ApiService.CreateTypistEvent(TypistEventType.NotAtWork);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(Typist.User.EmailAddress, ex);
            }
            Close();
        }
    }
}

/*
 * The program's main window. The constructor wires the NotificationService that every page shares
 * (this form, the ApiService the login used, the editors and the PDF viewer), opens the local
 * repositories and shows the login dialog before the window; cancelling the login ends the
 * program. The pages run in BlazorWebViews on the tabs; the job tabs come and go with the job
 * (SetupJob, SetupTrainingJob, RemoveTabs, ResetTabs). A heartbeat timer reports the job's audio
 * progress and raises HeartBeatUpdated with the answer; an autosave timer keeps the draft of the
 * open job in SQLite, as do Not At Work, logout and closing the window. The editors run their keys
 * through the project's command factory; the word editor applies the auto corrects as a word ends,
 * checks spelling with the Hunspell dictionaries and the typist's own words (F7), and holds the
 * shortcuts of the Settings page. The audio answers Ctrl+6/7/8 and the foot pedal, which a timer
 * polls.
 */
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Services;
using DevExpress.XtraSpellChecker;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using SharpDX.DirectInput;
using EvvoTia.Models;
using EvvoTia.Pages;
using EvvoTia.Repositories;
using EvvoTia.Services;
using EvvoTia.ViewModels;

namespace EvvoTia
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Builds one NotificationService, passes it to every Blazor page as a parameter, and lets
        /// three timers drive the shared state that the pages read back through it. Job,
        /// TypistTrainingJob and DocumentLoaded gate the autosave and the audio-map work. Tab
        /// methods such as SetupJob and ResetTabs, and the side-panel setters, are public so pages
        /// can call them through that service. The word editor's key events feed OnWordEnded, which
        /// rewrites auto-corrected words and fills two audio maps that AutoSaveDocument serializes
        /// under LockObject. The heartbeat can drop a requeued job after saving it, and closing the
        /// window runs the same save before a last status report.
        /// </summary>
        private readonly NotificationService _notificationService;
        private readonly HttpClient _httpClient = new HttpClient();
        /// <summary>
        /// Set by the first FormClosing pass, so the Close() issued after the awaited logout call
        /// goes straight through instead of starting the logout again.
        /// </summary>
        private bool _closing;
        /// <summary>
        /// One instance is handed to the command factories of all three editors, so format state
        /// set in one editor is seen by the others.
        /// </summary>
        private readonly TextFormatState _textFormatState = new TextFormatState();
        private readonly SpellChecker _spellChecker = new SpellChecker();
        /// <summary>
        /// Replaced as a whole by ReloadAutoCorrectSettings, never edited in place; it uses the
        /// default comparer, so lookups are case-sensitive and "Teh" does not match an entry for
        /// "teh".
        /// </summary>
        private Dictionary<string, string> _autoCorrects = new Dictionary<string, string>();
        /// <summary>
        /// True only when the previous command key was Alt+F; any other key clears it, which is
        /// what makes Alt+F followed by T a two-key chord.
        /// </summary>
        private bool _altFPressed;
        /// <summary>
        /// Marks a pause this form caused, so typingPauseTimer resumes only audio that auto pause
        /// stopped, never audio the typist paused.
        /// </summary>
        private bool _pausedByTyping;
        private readonly DirectInput _directInput = new DirectInput();
        private Joystick? _footPedalJoystick;
        /// <summary>
        /// The pedal button seen at the last poll, or null for none; actions run only when this
        /// changes, not on every tick while a pedal is held.
        /// </summary>
        private JoystickOffset? _pressedPedalButton;
        /// <summary>
        /// Counts ticks while no pedal is attached so device detection runs only on every 40th
        /// tick.
        /// </summary>
        private int _footPedalDetectTicks;

        public TypistFullViewModel Typist { get; private set; }
        public JobFullViewModel? Job { get; set; }
        public TypistTrainingJobFullViewModel? TypistTrainingJob { get; set; }
        public bool DocumentLoaded { get; set; }
        public TypistEventType CurrentTypistStatus { get; set; } = TypistEventType.NotAtWork;
        public TypistHeartbeatResponseViewModel LastHeartbeatResponse { get; private set; }
        public TypistFullViewModel? SelectedTrainee { get; private set; }
        public TypistTrainingJobFullViewModel? SelectedTrainingJob { get; set; }
        /// <summary>
        /// Guards the two audio maps and TranscriptModel between OnWordEnded, which writes the
        /// maps, and AutoSaveDocument, which serializes them.
        /// </summary>
        public object LockObject { get; } = new object();

        /// <summary>
        /// Null when Utility.GetDatabaseFilePath gives an empty path, and AutoSaveDocument then
        /// does nothing.
        /// </summary>
        public DocumentMetadataRepository? DocumentMetadataRepository { get; }
        public UserMetadataRepository UserMetadataRepository { get; } = new UserMetadataRepository();
        public AutoCorrectRepository AutoCorrectRepository { get; } = new AutoCorrectRepository();
        public CustomDictionaryRepository CustomDictionaryRepository { get; } = new CustomDictionaryRepository();
        public FootPedalMetadataRepository FootPedalMetadataRepository { get; } = new FootPedalMetadataRepository();

        /// <summary>
        /// Read once at construction; without the environment variable it falls back to the
        /// development-storage connection string.
        /// </summary>
        public string AzureBlobConnection { get; } = Environment.GetEnvironmentVariable("EVVOTIA_AZURE_BLOB_CONNECTION") ?? "UseDevelopmentStorage=true";
        public string TypistAppServiceUrl { get; private set; }
        public bool AutoPauseWhileTyping { get; set; }

        public bool ReachedEndOfAudio { get; set; }
        public bool InProofMode { get; set; }
        public List<JobStreamFullViewModel> JobStreams { get; set; } = new List<JobStreamFullViewModel>();
        public TranscriptModel? TranscriptModel { get; set; }
        /// <summary>
        /// Keys are document offsets where a word began; values are the audio position in seconds
        /// when that word ended.
        /// </summary>
        public Dictionary<int, int> DocumentPositionToAudioPositionInSecsMap { get; set; } = new Dictionary<int, int>();
        /// <summary>
        /// Keyed by the word's text, so a word typed more than once keeps only the position of its
        /// latest occurrence.
        /// </summary>
        public Dictionary<string, int> WordToAudioPositionInSecsMap { get; set; } = new Dictionary<string, int>();
        public FootPedalModel? FootPedal { get; private set; }
        public FootPedalMetadataModel? FootPedalMetadataModel { get; set; }
        public NotesForm? NotesForm { get; set; }
        public List<string> ClipboardHistory { get; } = new List<string>();
        /// <summary>
        /// Caret offset taken as Ctrl+F or Ctrl+H opens the find form, before that form moves the
        /// caret.
        /// </summary>
        public int DocumentLastCaretPosition { get; private set; }

        public MainForm()
        {
            InitializeComponent();

            // Without a database path the repository stays null, which disables all draft saving.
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

            // The login runs modally before the main window exists; a result other than OK ends
            // the process at once, so Typist and TypistAppServiceUrl are set on every path that
            // continues.
            using (var loginForm = new LoginForm(_notificationService.ApiService))
            {
                if (loginForm.ShowDialog() != DialogResult.OK)
                {
                    Environment.Exit(0);
                }
                Typist = loginForm.LoginModel.Typist;
                // The login's environment picks the typist service URL, and either environment
                // variable overrides its default.
                TypistAppServiceUrl = loginForm.LoginModel.Environment == EvlaLinEnvironment.Development
                    ? Environment.GetEnvironmentVariable("EVVOTIA_TYPIST_APP_DEV_URL") ?? "https://typist-dev.transcribe.example"
                    : Environment.GetEnvironmentVariable("EVVOTIA_TYPIST_APP_URL") ?? "https://typist.transcribe.example";
            }

            Text = $"EvvoTia - {Typist.User.FirstName} {Typist.User.LastName}";
            var userMetadata = UserMetadataRepository.Get();
            AutoPauseWhileTyping = userMetadata?.AutoPauseWhileTyping ?? false;
            // Without a stored pedal setup, button 0 rewinds, button 1 plays or pauses and button
            // 2 goes forward, each jump 3 seconds; this object is never null afterwards, which the
            // key and pedal handlers rely on.
            FootPedalMetadataModel = FootPedalMetadataRepository.Get() ?? new FootPedalMetadataModel
            {
                Button0PedalType = PedalType.Rewind,
                Button1PedalType = PedalType.PlayOrPause,
                Button2PedalType = PedalType.Forward,
                PedalBackSeconds = 3,
                PedalForwardSeconds = 3
            };

            // Each page gets its own service provider, so the only state the pages share is the
            // NotificationService passed in as a parameter.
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

            // The custom factory wraps each editor's existing command factory service, and all
            // three editors share one ClipboardHistory list and one format state.
            foreach (var richEditControl in new[] { wordRichEditControl, ratingsRichEditControl, trainingJobRichEditControl })
            {
                richEditControl.ReplaceService<IRichEditCommandFactoryService>(new CustomRichEditCommandFactoryService(richEditControl,
                    richEditControl.GetService<IRichEditCommandFactoryService>(), ClipboardHistory, _textFormatState));
            }
            wordRichEditControl.KeyDown += wordRichEditControl_KeyDown;
            wordRichEditControl.KeyPress += wordRichEditControl_KeyPress;
            _spellChecker.AddDictionary(Properties.Resources.en_US_dic, Properties.Resources.en_US_aff);
            _spellChecker.AddDictionary(Properties.Resources.en_CA_dic, Properties.Resources.en_CA_aff);
            if (userMetadata?.LoadSpanishDictionary == true)
            {
                _spellChecker.AddDictionary(Properties.Resources.es_ANY_dic, Properties.Resources.es_ANY_aff);
            }
            // Words the typist adds during a spell check are stored, and a word already stored is
            // not stored again.
            _spellChecker.WordAdded += (_, word) =>
            {
                if (CustomDictionaryRepository.GetByWord(word) == null)
                {
                    CustomDictionaryRepository.Create(new CustomDictionaryModel { Word = word });
                }
            };
            // Loads the stored custom words and the merged auto corrects before the first key can
            // reach OnWordEnded.
            ReloadCustomDictionary();
            ReloadAutoCorrectSettings();
            wordRichEditControl.Options.FormattingMarkVisibility.ParagraphMark = userMetadata?.ShowParagraphMark == true
                ? RichEditFormattingMarkVisibility.Visible : RichEditFormattingMarkVisibility.Hidden;

            SetWordDocumentTheme(userMetadata?.WordDocumentTheme ?? WordDocumentTheme.Default);
            SetZoomSettings();
            SetDocumentsContainerOrientation(userMetadata?.DocumentsContainerOrientation ?? DocumentsContainerOrientation.Vertical);
            // Tabs are arranged before the timers start, so the first heartbeat or pedal event
            // finds the status tab in place.
            ResetTabs();
            heartbeatTimer.Start();
            autoSaveTimer.Start();
            footPedalTimer.Start();
        }

        /// <summary>
        /// Gives the page a new container with the Blazor WebView services and a scoped
        /// TimezoneService, loads the shared host page, and mounts the component at "#app". The
        /// "NotificationService" parameter name must match the component's parameter for the shared
        /// service to arrive.
        /// </summary>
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

        /// <summary>
        /// Appends the given pages in argument order and skips any already shown, so a page keeps
        /// the position it had when first added.
        /// </summary>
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

        /// <summary>
        /// Takes off only the job and review tabs; Status, Tickets, Settings and the role tabs stay
        /// where they are.
        /// </summary>
        public void RemoveTabs()
        {
            foreach (var tabPage in new[] { wordTabPage, jobInformationTabPage, jobSubmissionTabPage, templatesTabPage, addressBookTabPage, trainingJobReviewTabPage })
            {
                mainTabControl.TabPages.Remove(tabPage);
            }
        }

        /// <summary>
        /// The first call sets the standing order: Status, Tickets, Training Jobs for trainees,
        /// Typist Training Jobs for admins, Settings, then Admin for admins; later calls find these
        /// pages present and only reselect Status.
        /// </summary>
        public void ResetTabs()
        {
            RemoveTabs();
            ShowTabs(statusTabPage, ticketsTabPage);
            // A trainee gets the training job list and an admin gets the list of trainees'
            // training jobs; an admin who is also a trainee gets both.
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
            mainTabControl.SelectedTab = statusTabPage; // Mono's TabControl keeps its selected index when a page is inserted before it
            // Removing and reinserting at index 1 puts the word editor directly after Status,
            // whatever order ShowTabs appended it in.
            mainTabControl.TabPages.Remove(wordTabPage);
            mainTabControl.TabPages.Insert(1, wordTabPage);
            // The rating form appears only for a real job for which Utility.ShowRatingTab agrees,
            // so SetupTrainingJob never shows it.
            SetRatingFormVisibility(Job != null && Utility.ShowRatingTab(_notificationService));
            mainTabControl.SelectedTab = wordTabPage;
            // Pages are notified last, so they see the final tab layout and the selected word tab.
            _notificationService.JobUpdate();
        }

        /// <summary>
        /// Works like SetupJob with a smaller tab set: no job information, address book or rating
        /// form.
        /// </summary>
        public void SetupTrainingJob()
        {
            ShowTabs(wordTabPage, jobSubmissionTabPage, templatesTabPage);
            mainTabControl.SelectedTab = statusTabPage; // Mono's TabControl keeps its selected index when a page is inserted before it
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
            // Mono's TabControl may paint a stale selected index when the selected page is removed.
            mainTabControl.SelectedTab = Typist.IsAdmin ? typistTrainingJobsTabPage : trainingJobsTabPage;
            mainTabControl.TabPages.Remove(trainingJobReviewTabPage);
        }

        /// <summary>
        /// The selection is stored before the download; if the download throws, the exception goes
        /// to the caller and the review tab is neither shown nor announced.
        /// </summary>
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
            // With visible true only the given control stays shown in the side panel; with visible
            // false the loop hides every control in it.
            foreach (Control sidePanelControl in documentsSplitContainer.Panel2.Controls)
            {
                sidePanelControl.Visible = visible && sidePanelControl == control;
            }
            // Showing any side panel control expands the panel.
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
            // Any value other than Vertical gives a horizontal split.
            documentsSplitContainer.Orientation = orientation == DocumentsContainerOrientation.Vertical ? Orientation.Vertical : Orientation.Horizontal;
        }

        public void SetWordDocumentTheme(WordDocumentTheme theme)
        {
            // Default gives white paper with black text, Black gives black paper with white text,
            // DarkGrey gives RGB 64,64,64 paper with white text; the same colours go to all three
            // editors.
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
            // A missing or zero zoom factor leaves the current zoom; only the word editor is
            // zoomed.
            if (zoomFactor > 0)
            {
                wordRichEditControl.ActiveView.ZoomFactor = (float)zoomFactor;
            }
        }

        public int GetActualWordCount(RichEditControl richEditControl)
        {
            // Counts the whole document's text, selection ignored.
            return Utility.GetWordCount(richEditControl.Document.GetText(richEditControl.Document.Range));
        }

        // Words from the word lists come as plain text or with an underlined part in <u>…</u>.
        public void AddWordToDocument(string word)
        {
            var document = wordRichEditControl.Document;
            document.BeginUpdate();
            // Splitting on both tags makes odd-indexed parts the underlined ones: "a<u>b</u>c"
            // gives "a", "b", "c" with only "b" underlined, and "<u>x</u>" gives "", "x", "" with
            // "x" at index 1.
            var parts = word.Split(new[] { "<u>", "</u>" }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
            {
                // Empty parts, from a tag at either end or two tags side by side, are skipped but
                // still counted, so the odd/even rule holds.
                if (parts[i].Length == 0)
                {
                    continue;
                }
                var range = document.InsertText(document.CaretPosition, parts[i]);
                var characterProperties = document.BeginUpdateCharacters(range);
                // Even parts get underline set to None explicitly, so plain text inserted at the
                // caret does not pick up underline from the text around it.
                characterProperties.Underline = i % 2 == 1 ? DevExpress.XtraRichEdit.API.Native.UnderlineType.Single : DevExpress.XtraRichEdit.API.Native.UnderlineType.None;
                document.EndUpdateCharacters(characterProperties);
                // The caret moves past each inserted part so the next part lands after it, and the
                // word ends with the caret just after its last part.
                document.CaretPosition = range.End;
            }
            // One update batch covers every part, and only then does the word page get the
            // selection and focus.
            document.EndUpdate();
            SetSelectedTabToWordPage();
            wordRichEditControl.Focus();
        }

        public void ShowAutoCorrectForm(string replace)
        {
            new AutoCorrectForm(_notificationService, replace).Show();
        }

        // The built-in auto corrects, overridden by the typist's own entries.
        public void ReloadAutoCorrectSettings()
        {
            var autoCorrects = new Dictionary<string, string>();
            // Defaults come first and the typist's entries second, so a typist entry with the same
            // text overwrites the default.
            foreach (var autoCorrect in Utility.GetDefaultAutoCorrects().Concat(AutoCorrectRepository.GetAll()))
            {
                if (!string.IsNullOrEmpty(autoCorrect.What))
                {
                    // Entries with no text to match are dropped; a null replacement becomes "",
                    // which deletes the matched word.
                    autoCorrects[autoCorrect.What] = autoCorrect.With ?? "";
                }
            }
            // The finished dictionary is swapped in with one assignment, so OnWordEnded never
            // reads a half-built one.
            _autoCorrects = autoCorrects;
        }

        /// <summary>
        /// Clears the spell checker's custom words and adds back every stored word, so a word
        /// deleted from the store stops being accepted.
        /// </summary>
        public void ReloadCustomDictionary()
        {
            _spellChecker.ClearCustomWords();
            foreach (var customWord in CustomDictionaryRepository.GetAll())
            {
                _spellChecker.AddWord(customWord.Word);
            }
        }

        // As a word ends, an auto correct entry replaces it, and the audio position is noted for it.
        private async void OnWordEnded()
        {
            var document = wordRichEditControl.Document;
            int caretPosition = document.CaretPosition.ToInt();
            // Looks back at most 64 characters: at caret 200 the window is offsets 136 to 200, and
            // at caret 10 it is 0 to 10.
            int start = Math.Max(0, caretPosition - 64);
            string text = document.GetText(document.CreateRange(start, caretPosition - start));
            int wordStart = text.Length;
            // Walks back over letters, digits and apostrophes; for window text "said teh" the walk
            // stops at the space and the word is "teh", starting at window index 5.
            while (wordStart > 0 && (char.IsLetterOrDigit(text[wordStart - 1]) || text[wordStart - 1] == '\''))
            {
                wordStart--;
            }
            string word = text.Substring(wordStart);
            if (word.Length == 0)
            {
                return;
            }
            // A match replaces the word in place; with "teh" mapped to "the" and the window
            // starting at 136, the range 141 to 144 is replaced and the caret goes to 144.
            if (_autoCorrects.TryGetValue(word, out var replacement))
            {
                document.Replace(document.CreateRange(start + wordStart, word.Length), replacement);
                // The caret is set from the replacement's length, so a shorter or longer
                // replacement still leaves the caret at its end.
                document.CaretPosition = document.CreatePosition(start + wordStart + replacement.Length);
                word = replacement;
            }

            // Runs synchronously up to here; the audio position is only asked for while a real
            // job's document is loaded and an audio page has supplied the callback.
            if (DocumentLoaded && Job != null && _notificationService.GetAudioPositionInSecs != null)
            {
                int audioPositionInSecs = await _notificationService.GetAudioPositionInSecs();
                // The maps are shared with AutoSaveDocument's serialization; the document key is
                // the word's start offset and the text key is the replacement, if one was made.
                lock (LockObject)
                {
                    DocumentPositionToAudioPositionInSecsMap[start + wordStart] = audioPositionInSecs;
                    WordToAudioPositionInSecsMap[word] = audioPositionInSecs;
                }
            }
        }

        private void wordRichEditControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Spaces and punctuation end a word; control characters such as backspace do not, and
            // Enter and Tab are caught in the KeyDown handler instead.
            if (!char.IsLetterOrDigit(e.KeyChar) && e.KeyChar != '\'' && !char.IsControl(e.KeyChar))
            {
                OnWordEnded();
            }
            // Only printable characters count as typing for auto pause, so moving about or
            // deleting never pauses the audio.
            if (!char.IsControl(e.KeyChar))
            {
                PauseAudioWhileTyping();
            }
        }

        private void wordRichEditControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Matches Enter and Tab only without modifiers, so Shift+Enter or Ctrl+Tab do not end
            // a word here.
            if (e.KeyData == Keys.Enter || e.KeyData == Keys.Tab)
            {
                OnWordEnded();
            }
        }

        // Auto pause: the audio pauses at the first key and plays again once the typing stops.
        private async void PauseAudioWhileTyping()
        {
            // Does nothing with auto pause off or before an audio page has registered its
            // callbacks.
            if (!AutoPauseWhileTyping || _notificationService.IsAudioPaused == null)
            {
                return;
            }
            // Only the first key of a burst checks and pauses; audio already paused is left alone
            // and not flagged, so the timer will not start it.
            if (!_pausedByTyping)
            {
                if (await _notificationService.IsAudioPaused())
                {
                    return;
                }
                _notificationService.PauseAudio();
                _pausedByTyping = true;
            }
            // Stopping and starting restarts the countdown, so the audio resumes one interval
            // after the last key, not the first.
            typingPauseTimer.Stop();
            typingPauseTimer.Start();
        }

        private void typingPauseTimer_Tick(object sender, EventArgs e)
        {
            typingPauseTimer.Stop();
            // One-shot: the timer stops itself and resumes audio only if typing paused it, passing
            // 0 where the keys and pedal pass SnapBackSeconds.
            if (_pausedByTyping)
            {
                _pausedByTyping = false;
                _notificationService.PlayOrPauseAudio(0);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The old flag is read before it is overwritten so that T can see the Alt+F that came
            // just before it.
            bool altFPressed = _altFPressed;
            _altFPressed = keyData == (Keys.Alt | Keys.F);
            switch (keyData)
            {
                case Keys.Control | Keys.F:
                case Keys.Control | Keys.H:
                    // The caret is recorded before the find form opens; Ctrl+H opens the same form
                    // in replace mode.
                    DocumentLastCaretPosition = wordRichEditControl.Document.CaretPosition.ToInt();
                    new FindAndReplaceForm(_notificationService, keyData == (Keys.Control | Keys.H)).Show(this);
                    return true;
                case Keys.F7:
                    SetSelectedTabToWordPage();
                    _spellChecker.Check(wordRichEditControl);
                    return true;
                // Alt+F is swallowed so nothing else acts on it; it only arms the T that may
                // follow.
                case Keys.Alt | Keys.F:
                    return true;
                // T with or without Alt completes the chord, opening the auto correct form with
                // the trimmed selection as the text to replace.
                case Keys.T when altFPressed:
                case Keys.Alt | Keys.T when altFPressed:
                    ShowAutoCorrectForm(wordRichEditControl.Document.GetText(wordRichEditControl.Document.Selection).Trim());
                    return true;
                // Ctrl+6, Ctrl+7 and Ctrl+8 do the pedal's rewind, play-or-pause and forward with
                // the pedal's seconds; returning true keeps the key from the focused control.
                case Keys.Control | Keys.D6:
                    _notificationService.RewindAudio(FootPedalMetadataModel.PedalBackSeconds);
                    return true;
                case Keys.Control | Keys.D7:
                    _notificationService.PlayOrPauseAudio(FootPedalMetadataModel.SnapBackSeconds);
                    return true;
                case Keys.Control | Keys.D8:
                    _notificationService.FastForwardAudio(FootPedalMetadataModel.PedalForwardSeconds);
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // The foot pedal: found when attached, then polled; a press runs the action assigned to
        // its button, and releasing a held play pedal pauses again.
        private void footPedalTimer_Tick(object sender, EventArgs e)
        {
            if (_footPedalJoystick == null)
            {
                // The counter starts at 0, so detection runs on the first tick and then on ticks
                // 40, 80 and so on while no pedal is attached.
                if (_footPedalDetectTicks++ % 40 != 0)
                {
                    return;
                }
                // The first attached supplemental device is taken as the pedal; with none, the
                // next attempt waits another 40 ticks.
                var device = _directInput.GetDevices(DeviceType.Supplemental, DeviceEnumerationFlags.AttachedOnly).FirstOrDefault();
                if (device == null)
                {
                    return;
                }
                // The device is acquired and the pages learn its name, but this tick reads no
                // buttons; polling starts on the next tick.
                _footPedalJoystick = new Joystick(_directInput, device.InstanceGuid);
                _footPedalJoystick.Acquire();
                FootPedal = new FootPedalModel { FootPedalGuid = device.InstanceGuid, FootPedalName = device.ProductName };
                _notificationService.FootPedalNameUpdated(FootPedal.FootPedalName);
                return;
            }

            JoystickOffset? pressedButton;
            try
            {
                _footPedalJoystick.Poll();
                var buttons = _footPedalJoystick.GetCurrentState().Buttons;
                // Only buttons 0 to 2 are read, and the lowest pressed wins: with 0 and 1 both
                // down the result is button 0.
                pressedButton = buttons[0] ? JoystickOffset.Buttons0 : buttons[1] ? JoystickOffset.Buttons1 : buttons[2] ? JoystickOffset.Buttons2 : null;
            }
            catch (Exception)
            {
                // Any poll or read failure counts as the pedal being gone: it is released, the
                // pages are told there is none, and detection resumes on the 40-tick schedule.
                _footPedalJoystick.Dispose();
                _footPedalJoystick = null;
                FootPedal = null;
                _notificationService.FootPedalNameUpdated(null);
                return;
            }
            // A held pedal or an idle pedal produces no repeat actions, since only a change in the
            // pressed button passes here.
            if (pressedButton == _pressedPedalButton)
            {
                return;
            }

            var releasedButton = _pressedPedalButton;
            _pressedPedalButton = pressedButton;
            _notificationService.FootPedalButtonUpdated(pressedButton);
            // In hold-to-play mode, releasing a play pedal pauses: press button 1 mapped to
            // PlayOrPause and it plays; release it and the next tick sees null, finds the released
            // button was play, and pauses.
            if (releasedButton != null && PedalTypeOf(releasedButton.Value) == PedalType.PlayOrPause && !FootPedalMetadataModel.OneTapPlayOneTapStop)
            {
                _notificationService.PauseAudio();
            }
            if (pressedButton == null)
            {
                return;
            }
            // Moving straight from one pedal to another runs both the release pause and the new
            // pedal's action in the same tick.
            switch (PedalTypeOf(pressedButton.Value))
            {
                case PedalType.Rewind:
                    _notificationService.RewindAudio(FootPedalMetadataModel.PedalBackSeconds);
                    break;
                case PedalType.Forward:
                    _notificationService.FastForwardAudio(FootPedalMetadataModel.PedalForwardSeconds);
                    break;
                case PedalType.PlayOrPause:
                    _notificationService.PlayOrPauseAudio(FootPedalMetadataModel.SnapBackSeconds);
                    break;
            }
        }

        /// <summary>
        /// Buttons 0 and 1 have their own setting; every other offset, in practice only button 2,
        /// uses button 2's setting.
        /// </summary>
        private PedalType PedalTypeOf(JoystickOffset button) => button switch
        {
            JoystickOffset.Buttons0 => FootPedalMetadataModel.Button0PedalType,
            JoystickOffset.Buttons1 => FootPedalMetadataModel.Button1PedalType,
            _ => FootPedalMetadataModel.Button2PedalType
        };

        public void AutoSaveDocument()
        {
            // Saves only with a loaded document, a repository and a current job or training job.
            if (!DocumentLoaded || DocumentMetadataRepository == null || (Job == null && TypistTrainingJob == null))
            {
                return;
            }

            try
            {
                // A training job takes precedence over a job, both for finding the existing draft
                // and for naming a new one.
                var documentMetadata = TypistTrainingJob != null
                    ? DocumentMetadataRepository.GetByTypistTrainingJobId(TypistTrainingJob.Id)
                    : DocumentMetadataRepository.GetByJobId(Job.Id);
                bool isNew = documentMetadata == null;
                // A new draft gets its creation time and a file name of the job identifier, or the
                // training job's custom name, followed by ".docx".
                documentMetadata ??= new DocumentMetadata
                {
                    JobId = TypistTrainingJob == null ? Job.Id : null,
                    TypistTrainingJobId = TypistTrainingJob?.Id,
                    CreatedDate = DateTime.UtcNow,
                    Filename = (TypistTrainingJob == null ? Job.JobIdentifier : TypistTrainingJob.CustomFileName) + ".docx"
                };

                documentMetadata.DocumentBytes = wordRichEditControl.SaveDocument(DocumentFormat.OpenXml);
                // The rating form is saved only for a real job whose rating tab is shown, matching
                // when SetupJob displays it.
                if (Job != null && TypistTrainingJob == null && Utility.ShowRatingTab(_notificationService))
                {
                    documentMetadata.RatingFormDocumentBytes = ratingsRichEditControl.SaveDocument(DocumentFormat.OpenXml);
                }
                // Null if no page has registered the callback.
                documentMetadata.CommentsToProofreader = _notificationService.GetCommentsForProofreader?.Invoke();
                // The maps are serialized while the lock keeps OnWordEnded from changing them
                // during the write.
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

                // The lookup's result decides between insert and update, so each job keeps one
                // draft that later saves overwrite.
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
                // Errors are reported and swallowed, so a failed save neither interrupts the
                // typist nor stops the autosave timer.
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
                // Without a job the position stays 0 and no progress call is made.
                int audioPositionInSecs = 0;
                if (Job != null && _notificationService.GetAudioPositionInSecs != null)
                {
                    audioPositionInSecs = await _notificationService.GetAudioPositionInSecs();
                    await _notificationService.ApiService.UpdateCurrentJobProgress(audioPositionInSecs);
                }

                // The percentage uses integer division capped at 100: 90 of 300 seconds gives 30,
                // and 320 of 300 gives 106, sent as 100; no job or a zero length sends 0.
                var response = await _notificationService.ApiService.UpdateHeartBeat(new TypistHeartbeatViewModel
                {
                    AudioPercentage = Job?.JobLengthInSecs > 0 ? Math.Min(100, audioPositionInSecs * 100 / Job.JobLengthInSecs) : 0,
                    JobId = Job?.Id,
                    TypistTrainingJobId = TypistTrainingJob?.Id,
                    BelvoViaVersion = Application.ProductVersion
                });
                // A null response leaves the last response in place and sends no update to the
                // pages.
                if (response != null)
                {
                    LastHeartbeatResponse = response;
                    // A requeued job is no longer the typist's: its draft is kept and its tabs go.
                    if (response.CurrentJobHasBeenRequeued && Job != null)
                    {
                        // The draft is saved while Job is still set, because AutoSaveDocument
                        // needs it to find the draft.
                        AutoSaveDocument();
                        Job = null;
                        DocumentLoaded = false;
                        ResetTabs();
                    }
                    // Pages are told after any requeue handling, so they see Job already cleared.
                    _notificationService.HeartBeatUpdated();
                }

                // A null broadcast list counts as empty; each broadcast is shown in a modal box,
                // one after another.
                foreach (var broadcast in await _notificationService.ApiService.GetLatestTypistBroadcasts() ?? new List<TypistBroadcastFullViewModel>())
                {
                    MessageBox.Show(broadcast.Message, broadcast.Subject);
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported and swallowed, and the next tick tries again.
                ApplicationInsightsService.TrackException(Typist.User.EmailAddress, ex);
            }
        }

        // Closing the window logs out: the draft is saved and the typist is reported Not At Work.
        private async void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The second pass, from the Close() below, lets the window close, because e.Cancel
            // keeps its default of false.
            if (_closing)
            {
                return;
            }
            // The first pass cancels the close, so the logout steps can await without the window
            // going away.
            e.Cancel = true;
            _closing = true;
            heartbeatTimer.Stop();
            autoSaveTimer.Stop();
            footPedalTimer.Stop();
            // Timers stop before the save, so no tick can save or send a heartbeat after the
            // logout.
            AutoSaveDocument();
            try
            {
                await _notificationService.ApiService.CreateTypistEvent(TypistEventType.NotAtWork);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(Typist.User.EmailAddress, ex);
            }
            // Runs whether or not the status report succeeded, so a failed report does not keep
            // the window open.
            Close();
        }
    }
}

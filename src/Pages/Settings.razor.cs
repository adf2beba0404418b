/*
 * Backs a settings page that edits the custom dictionary, the foot pedal mapping and the user's
 * display preferences, and can mail a summary of stored documents. OnParametersSet builds the
 * SendGrid client, subscribes to the notification service's pedal events and copies stored user
 * metadata into fields the markup binds to; SavePreferences writes those fields back. Each
 * dictionary edit goes to the repository first, then ReloadCustomDictionary rebuilds the sorted
 * local list and, after the first load, tells the main form to reload its own.
 * OnFootPedalSettingsButtonClicked loads the pedal mapping into fields, and SaveFootPedalSettings
 * writes it back. Dispose removes the handlers added at setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.AspNetCore.Components;
using EvvoTia.Models;
using EvvoTia.Services;
using SharpDX.DirectInput;
using DevExpress.XtraRichEdit;
using SendGrid;
using SendGrid.Helpers.Mail;
using System.Text;
using System.Windows.Forms;
using Utility = EvvoTia.Utility;
using Microsoft.AspNetCore.Components.QuickGrid;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace EvvoTia.Pages
{
    public partial class Settings : IDisposable
    {
        /// <summary>
        /// Every method reaches the main form and its repositories through this parameter without a
        /// null check, so it has to be set before any handler or lifecycle method runs.
        /// </summary>
        [Parameter]
        public NotificationService NotificationService { get; set; }
        /// <summary>
        /// Holds only words that are not null or whitespace, sorted by word; ReloadCustomDictionary
        /// replaces the whole list and GetFilteredCustomDictionary filters it.
        /// </summary>
        List<CustomDictionaryModel> _customDictionaryModels = new List<CustomDictionaryModel>();
        /// <summary>
        /// One paging state object is kept for the dictionary grid, at 100 words per page.
        /// </summary>
        PaginationState _dictionaryPagination = new PaginationState { ItemsPerPage = 100 };

        string _typistAppUrl;
        string _onlineHelpUrl;
        SendGridClient _sendGridClient;

        /// <summary>
        /// Serves both as the word to add and as the prefix filter in GetFilteredCustomDictionary,
        /// so typing here narrows the grid.
        /// </summary>
        string _wordToAdd;

        string _footPedalName;
        JoystickOffset? _footPedalButton;
        /// <summary>
        /// The markup shows the pedal image whose CSS field is empty and hides the rest with
        /// d-none; at start only the no-pedal image is visible.
        /// </summary>
        string _noPedalCss = "";
        string _leftPedalCss = "d-none";
        string _rightPedalCss = "d-none";
        string _basePedalCss = "d-none";

        /// <summary>
        /// Left, Middle and Right stand for pedal buttons 0, 1 and 2, in the order used by the load
        /// and save methods below.
        /// </summary>
        enum PedalPosition { Left = 0, Middle = 1, Right = 2 }
        PedalPosition _forwardPedalPosition;
        PedalPosition _playOrPausePedalPosition;
        PedalPosition _rewindPedalPosition;
        int _rewindSeconds;
        int _forwardSeconds;
        int _snapBackSeconds;
        bool _oneTapPlayOneTapStop;

        WordDocumentTheme _wordDocumentTheme;
        double _zoomFactor;
        bool _loadSpanishDictionary;
        bool _autoPauseWhileTyping;
        bool _disableJobInstructionsPrompt;
        DocumentsContainerOrientation _documentsContainerOrientation;
        /// <summary>
        /// Stays 50 when the stored metadata has no volume value.
        /// </summary>
        int _notificationVolumePercent = 50;
        bool _hideChatbotOnDocumentTab;

        [Inject]
        IJSRuntime JSRuntime { get; set; }

        protected override void OnParametersSet()
        {
            // .NET Core lacks code page 1252 until this provider is registered;
            // LoadCustomDictionaryFile depends on it.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            // An environment variable can override the mail host; without it the public SendGrid
            // API host is used.
            _sendGridClient = new SendGridClient(apiKey: "SENDGRID_API_KEY_PLACEHOLDER", host: Environment.GetEnvironmentVariable("EVVOTIA_SENDGRID_HOST") ?? "https://api.sendgrid.com");

            _typistAppUrl = $"{NotificationService.MainForm.TypistAppServiceUrl}/Home";
            _onlineHelpUrl = $"https://help.transcripts.example/wiki/spaces/STH/overview?homepageId=12648521";

            // Passing true skips the main form's reload, because the dictionary has not been
            // changed yet.
            ReloadCustomDictionary(true);

            // Removing each handler before adding it keeps one subscription per event, even when
            // OnParametersSet runs more than once.
            NotificationService.OnFootPedalButtonUpdated -= FootPedalButtonUpdated;
            NotificationService.OnFootPedalButtonUpdated += FootPedalButtonUpdated;
            NotificationService.OnFootPedalNameUpdated -= FootPedalNameUpdated;
            NotificationService.OnFootPedalNameUpdated += FootPedalNameUpdated;

            // Null when the main form has no foot pedal.
            _footPedalName = NotificationService.MainForm.FootPedal?.FootPedalName;

            var userMetadata = NotificationService.MainForm.UserMetadataRepository.Get();
            _wordDocumentTheme = userMetadata.WordDocumentTheme;
            _zoomFactor = userMetadata.ZoomFactor;
            _loadSpanishDictionary = userMetadata.LoadSpanishDictionary;
            _autoPauseWhileTyping = userMetadata.AutoPauseWhileTyping;
            _disableJobInstructionsPrompt = userMetadata.DisableJobInstructionsPrompt;
            _documentsContainerOrientation = userMetadata.DocumentsContainerOrientation;
            _hideChatbotOnDocumentTab = userMetadata.HideChatbotOnDocumentTab;
            if (userMetadata.NotificationVolumePercent.HasValue)
            {
                _notificationVolumePercent = userMetadata.NotificationVolumePercent.Value;
            }

            // A stored zoom of 0 counts as unset and becomes 1.0.
            if (_zoomFactor == 0)
            {
                _zoomFactor = 1.0;
            }
        }

        /// <summary>
        /// Reads every stored word, drops blank ones and sorts by word. After an edit (initialLoad
        /// false) the main form reloads its dictionary so that its copy matches the repository.
        /// </summary>
        void ReloadCustomDictionary(bool initialLoad = false)
        {
            _customDictionaryModels = NotificationService.MainForm
                .CustomDictionaryRepository.GetAll().Where(x => !string.IsNullOrWhiteSpace(x.Word))
                .OrderBy(x => x.Word)
                .ToList();

            if (!initialLoad)
            {
                NotificationService.MainForm.ReloadCustomDictionary();
            }
        }

        /// <summary>
        /// Builds a plain-text body with one line per stored document giving its filename and word
        /// count, and sends it from the typist's address through SendGrid. The message box reports
        /// only whether the HTTP send succeeded.
        /// </summary>
        async Task SendLogs()
        {
            // With no repository the method returns without any message; an empty repository
            // instead shows "No logs found".
            if (NotificationService.MainForm.DocumentMetadataRepository == null)
            {
                return;
            }

            var docs = NotificationService.MainForm.DocumentMetadataRepository.GetAll();
            if (!docs.Any())
            {
                MessageBox.Show("No logs found");
                return;
            }

            EmailAddress sender = new EmailAddress(NotificationService.MainForm.Typist.User.EmailAddress);
            EmailAddress receiver = new EmailAddress("logfiles@transcripts.example");

            string subject = $"EvvoTia Logs For Typist {NotificationService.MainForm.Typist.User.LastName}, {NotificationService.MainForm.Typist.User.FirstName} ({NotificationService.MainForm.Typist.User.EmailAddress})";
            using RichEditDocumentServer rtfContentDoc = new();

            StringBuilder sb = new StringBuilder();

            foreach (var doc in docs)
            {
                try
                {
                    // LoadDocument replaces the server's previous content, so the single server
                    // created above serves every document. If loading or counting throws, that
                    // document gets no line and the loop goes on.
                    rtfContentDoc.LoadDocument(doc.DocumentBytes);

                    // Counts words in the plain text of the whole document range, so formatting
                    // does not affect the count.
                    int wordCount = Utility.GetWordCount(rtfContentDoc.Document.GetText(rtfContentDoc.Document.Range));

                    sb.AppendLine($"Filename: {doc.Filename} Word count: {wordCount}");
                }
                catch (Exception)
                {
                }
            }

            // The body is sent as plain text; the HTML content argument is null.
            var msg = MailHelper.CreateSingleEmail(sender, receiver, subject, sb.ToString(), null);
            var response = await _sendGridClient.SendEmailAsync(msg);

            if (response.IsSuccessStatusCode)
            {
                MessageBox.Show("Logs sent");
            }
            else
            {
                MessageBox.Show("Unable to send logs");
            }
        }

        /// <summary>
        /// Deletes by repository id, then reloads so both the grid and the main form drop the word.
        /// </summary>
        void DeleteWord(int id)
        {
            NotificationService.MainForm.CustomDictionaryRepository.Delete(id);
            ReloadCustomDictionary();
        }

        void DeleteAllCustomWords()
        {
            NotificationService.MainForm.CustomDictionaryRepository.DeleteAll();
            ReloadCustomDictionary();
        }

        /// <summary>
        /// Rejects only null or empty input. Apostrophes are stripped before both the duplicate
        /// check and the save, so typing "don't" stores "dont" and is refused if "dont" is already
        /// stored.
        /// </summary>
        void AddWord()
        {
            if (string.IsNullOrEmpty(_wordToAdd))
            {
                MessageBox.Show("Please enter a valid word");
                return;
            }

            // The check is an exact, case-sensitive match against the repository, not against the
            // filtered grid list.
            var existingWord = NotificationService.MainForm.CustomDictionaryRepository.GetAll().FirstOrDefault(x => x.Word == _wordToAdd.Replace("'", ""));
            if (existingWord != null)
            {
                MessageBox.Show("The word to be replaced already exists.");
                return;
            }

            CustomDictionaryModel userWord = new CustomDictionaryModel { Word = _wordToAdd.Replace("'", "") };
            NotificationService.MainForm.CustomDictionaryRepository.Create(userWord);

            // Clearing the input also clears the grid's prefix filter, so the full list shows
            // again.
            _wordToAdd = "";
            ReloadCustomDictionary();
        }

        /// <summary>
        /// Reads the uploaded file as code page 1252, at most 5 MB (reading a larger file throws),
        /// and treats each line as a word. New words are collected and stored in one batch create,
        /// then the lists are reloaded.
        /// </summary>
        async Task LoadCustomDictionaryFile(InputFileChangeEventArgs e)
        {
            var encoding = System.Text.Encoding.GetEncoding(1252);
            using var reader = new StreamReader(e.File.OpenReadStream(5 * 1024 * 1024), encoding);
            var fileContent = await reader.ReadToEndAsync();

            // Split tries the separators in array order at each position, so "a\r\nb" first yields
            // "a", "", "b"; removing empty entries leaves "a" and "b". Files with Windows, Unix or
            // bare-CR line endings therefore split the same way.
            var lines = fileContent.Split(new[] { "\r", "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            var repositoryModels = NotificationService.MainForm.CustomDictionaryRepository.GetAll();
            List<CustomDictionaryModel> newDictionaryModels = new List<CustomDictionaryModel>();

            foreach (var line in lines)
            {
                // A line is compared exactly and case-sensitively, without trimming, and only with
                // words stored before the import, not with earlier lines of the same file, so a
                // line repeated in the file is added more than once.
                if (!repositoryModels.Any(x => x.Word == line)
                    && !string.IsNullOrEmpty(line))
                {
                    var newDictionaryModel = new CustomDictionaryModel { Word = line };
                    newDictionaryModels.Add(newDictionaryModel);
                }
            }

            NotificationService.MainForm.CustomDictionaryRepository.Create(newDictionaryModels);
            ReloadCustomDictionary();

            System.Windows.Forms.MessageBox.Show("Import successful!");
        }

        /// <summary>
        /// InvokeAsync runs StateHasChanged on the component's dispatcher, so the service can raise
        /// this event from any thread.
        /// </summary>
        void FootPedalNameUpdated(string name)
        {
            _footPedalName = name;
            this.InvokeAsync(() => StateHasChanged());
        }

        /// <summary>
        /// Hides all four images, then shows at most one: null gives the no-pedal image, Buttons0
        /// the left, Buttons1 the middle (base) and Buttons2 the right. Any other offset leaves all
        /// four hidden.
        /// </summary>
        void FootPedalButtonUpdated(JoystickOffset? joystickOffset)
        {
            _footPedalButton = joystickOffset;

            _noPedalCss = "d-none";
            _leftPedalCss = "d-none";
            _rightPedalCss = "d-none";
            _basePedalCss = "d-none";

            if (!_footPedalButton.HasValue)
            {
                _noPedalCss = "";
            }
            else if (_footPedalButton == JoystickOffset.Buttons0)
            {
                _leftPedalCss = "";
            }
            else if (_footPedalButton == JoystickOffset.Buttons1)
            {
                _basePedalCss = "";
            }
            else if (_footPedalButton == JoystickOffset.Buttons2)
            {
                _rightPedalCss = "";
            }

            this.InvokeAsync(() => StateHasChanged());
        }

        /// <summary>
        /// Refreshes the pedal name, then fills each role's position from the stored model,
        /// checking buttons 0, 1 and 2 in that order; the first button holding the role wins. If no
        /// button holds a role, that field keeps its last value, which is Left on the first open.
        /// </summary>
        void OnFootPedalSettingsButtonClicked()
        {
            _footPedalName = NotificationService.MainForm.FootPedal?.FootPedalName;

            // With no metadata model the name is still refreshed, but the role and seconds fields
            // stay as they were.
            if (NotificationService.MainForm.FootPedalMetadataModel == null)
            {
                return;
            }

            if (NotificationService.MainForm.FootPedalMetadataModel.Button0PedalType == PedalType.Forward)
            {
                _forwardPedalPosition = PedalPosition.Left;
            }
            else if (NotificationService.MainForm.FootPedalMetadataModel.Button1PedalType == PedalType.Forward)
            {
                _forwardPedalPosition = PedalPosition.Middle;
            }
            else if (NotificationService.MainForm.FootPedalMetadataModel.Button2PedalType == PedalType.Forward)
            {
                _forwardPedalPosition = PedalPosition.Right;
            }

            if (NotificationService.MainForm.FootPedalMetadataModel.Button0PedalType == PedalType.PlayOrPause)
            {
                _playOrPausePedalPosition = PedalPosition.Left;
            }
            else if (NotificationService.MainForm.FootPedalMetadataModel.Button1PedalType == PedalType.PlayOrPause)
            {
                _playOrPausePedalPosition = PedalPosition.Middle;
            }
            else if (NotificationService.MainForm.FootPedalMetadataModel.Button2PedalType == PedalType.PlayOrPause)
            {
                _playOrPausePedalPosition = PedalPosition.Right;
            }

            if (NotificationService.MainForm.FootPedalMetadataModel.Button0PedalType == PedalType.Rewind)
            {
                _rewindPedalPosition = PedalPosition.Left;
            }
            else if (NotificationService.MainForm.FootPedalMetadataModel.Button1PedalType == PedalType.Rewind)
            {
                _rewindPedalPosition = PedalPosition.Middle;
            }
            else if (NotificationService.MainForm.FootPedalMetadataModel.Button2PedalType == PedalType.Rewind)
            {
                _rewindPedalPosition = PedalPosition.Right;
            }

            // The seconds values and the tap mode are copied as stored, with no range check.
            _rewindSeconds = NotificationService.MainForm.FootPedalMetadataModel.PedalBackSeconds;
            _forwardSeconds = NotificationService.MainForm.FootPedalMetadataModel.PedalForwardSeconds;
            _snapBackSeconds = NotificationService.MainForm.FootPedalMetadataModel.SnapBackSeconds;
            _oneTapPlayOneTapStop = NotificationService.MainForm.FootPedalMetadataModel.OneTapPlayOneTapStop;
        }

        /// <summary>
        /// For each role, sets the button at the chosen position to that role, then persists the
        /// whole model. A button that no role points at keeps the type it had.
        /// </summary>
        void SaveFootPedalSettings()
        {
            if (NotificationService.MainForm.FootPedalMetadataModel == null)
            {
                return;
            }

            if (_forwardPedalPosition == PedalPosition.Left)
            {
                NotificationService.MainForm.FootPedalMetadataModel.Button0PedalType = PedalType.Forward;
            }
            else if (_forwardPedalPosition == PedalPosition.Middle)
            {
                NotificationService.MainForm.FootPedalMetadataModel.Button1PedalType = PedalType.Forward;
            }
            else if (_forwardPedalPosition == PedalPosition.Right)
            {
                NotificationService.MainForm.FootPedalMetadataModel.Button2PedalType = PedalType.Forward;
            }

            if (_playOrPausePedalPosition == PedalPosition.Left)
            {
                NotificationService.MainForm.FootPedalMetadataModel.Button0PedalType = PedalType.PlayOrPause;
            }
            else if (_playOrPausePedalPosition == PedalPosition.Middle)
            {
                NotificationService.MainForm.FootPedalMetadataModel.Button1PedalType = PedalType.PlayOrPause;
            }
            else if (_playOrPausePedalPosition == PedalPosition.Right)
            {
                NotificationService.MainForm.FootPedalMetadataModel.Button2PedalType = PedalType.PlayOrPause;
            }

            if (_rewindPedalPosition == PedalPosition.Left)
            {
                NotificationService.MainForm.FootPedalMetadataModel.Button0PedalType = PedalType.Rewind;
            }
            else if (_rewindPedalPosition == PedalPosition.Middle)
            {
                NotificationService.MainForm.FootPedalMetadataModel.Button1PedalType = PedalType.Rewind;
            }
            else if (_rewindPedalPosition == PedalPosition.Right)
            {
                NotificationService.MainForm.FootPedalMetadataModel.Button2PedalType = PedalType.Rewind;
            }

            NotificationService.MainForm.FootPedalMetadataModel.PedalBackSeconds = _rewindSeconds;
            NotificationService.MainForm.FootPedalMetadataModel.PedalForwardSeconds = _forwardSeconds;
            NotificationService.MainForm.FootPedalMetadataModel.SnapBackSeconds = _snapBackSeconds;
            NotificationService.MainForm.FootPedalMetadataModel.OneTapPlayOneTapStop = _oneTapPlayOneTapStop;

            // The main form's model object was changed in place above, so the running pedal logic
            // sees the new mapping through that object as well as through the saved record.
            NotificationService.MainForm.FootPedalMetadataRepository.InsertOrUpdate(NotificationService.MainForm.FootPedalMetadataModel);

            MessageBox.Show("Settings saved!");
        }

        /// <summary>
        /// Built on each access: an empty input returns the whole sorted list, otherwise only words
        /// starting with the input, compared case-sensitively. Typing "Ca" keeps "Cat" but not
        /// "cat".
        /// </summary>
        IQueryable<CustomDictionaryModel> GetFilteredCustomDictionary
        {
            get
            {
                IQueryable<CustomDictionaryModel> dictionaryQueryable = _customDictionaryModels.AsQueryable();
                if (!string.IsNullOrEmpty(_wordToAdd))
                {
                    dictionaryQueryable = dictionaryQueryable.Where(x => x.Word.StartsWith(_wordToAdd));
                }

                return dictionaryQueryable;
            }
        }

        /// <summary>
        /// Loads the current stored record and overwrites only the fields this page edits, so other
        /// stored values are kept. Theme, zoom, auto-pause and orientation are then applied to the
        /// main form at once; the other settings are only stored here.
        /// </summary>
        void SavePreferences()
        {
            var userMetadata = NotificationService.MainForm.UserMetadataRepository.Get();
            userMetadata.WordDocumentTheme = _wordDocumentTheme;
            userMetadata.ZoomFactor = _zoomFactor;
            userMetadata.LoadSpanishDictionary = _loadSpanishDictionary;
            userMetadata.AutoPauseWhileTyping = _autoPauseWhileTyping;
            userMetadata.DisableJobInstructionsPrompt = _disableJobInstructionsPrompt;
            userMetadata.DocumentsContainerOrientation = _documentsContainerOrientation;
            userMetadata.NotificationVolumePercent = _notificationVolumePercent;
            userMetadata.HideChatbotOnDocumentTab = _hideChatbotOnDocumentTab;
            NotificationService.MainForm.UserMetadataRepository.InsertOrUpdate(userMetadata);

            NotificationService.MainForm.SetWordDocumentTheme(_wordDocumentTheme);
            NotificationService.MainForm.SetZoomSettings();
            NotificationService.MainForm.AutoPauseWhileTyping = _autoPauseWhileTyping;
            NotificationService.MainForm.SetDocumentsContainerOrientation(_documentsContainerOrientation);
        }

        void AutoCorrectButtonClicked()
        {
            NotificationService.MainForm.ShowAutoCorrectForm("");
        }

        /// <summary>
        /// Ctrl+V is handled only when the clipboard holds RTF; its plain text is appended to the
        /// input, and other clipboard formats are not handled here.
        /// </summary>
        void WordToAddOnKeyDown(KeyboardEventArgs args)
        {
            if (args.Key.Equals("v", StringComparison.OrdinalIgnoreCase) && args.CtrlKey)
            {
                //ctrl+v - paste
                if (Clipboard.ContainsText(TextDataFormat.Rtf))
                {
                    _wordToAdd += GetClipboardRtfText();
                }
            }
        }

        /// <summary>
        /// Turns RTF into plain text by loading it into a temporary WinForms RichTextBox and
        /// reading its Text; the box is disposed on return.
        /// </summary>
        string GetClipboardRtfText()
        {
            string rtfText = Clipboard.GetText(TextDataFormat.Rtf);
            using var rtbTemp = new RichTextBox();
            rtbTemp.Rtf = rtfText;
            return rtbTemp.Text;
        }

        /// <summary>
        /// Writes every stored word, one per line, in the order the repository returns them,
        /// without the blank-word filter or the sorting used for the grid. The file name carries a
        /// yyyyMMdd stamp of the local date, and the base64 bytes go to the JavaScript SaveAsFile
        /// function.
        /// </summary>
        async Task ExportCustomDictionary()
        {
            var models = NotificationService.MainForm.CustomDictionaryRepository.GetAll();

            var sb = new StringBuilder();

            foreach (var model in models)
            {
                sb.AppendLine(model.Word);
            }

            // The byte order mark tells the import, which otherwise reads code page 1252, that the file is UTF-8.
            var base64 = Convert.ToBase64String(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(sb.ToString())).ToArray());
            await JSRuntime.InvokeAsync<string>(
              "SaveAsFile",
              $"CustomDictionary_{DateTime.Now.ToString("yyyyMMdd")}.txt",
              base64
            );
        }

        /// <summary>
        /// Removes the two handlers added in OnParametersSet so the service stops calling into a
        /// disposed page.
        /// </summary>
        void IDisposable.Dispose()
        {
            NotificationService.OnFootPedalButtonUpdated -= FootPedalButtonUpdated;
            NotificationService.OnFootPedalNameUpdated -= FootPedalNameUpdated;
        }
    }
}

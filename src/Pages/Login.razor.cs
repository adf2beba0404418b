/*
 * Login page logic for a Blazor component hosted in a Windows Forms dialog. On initialization it
 * builds a version label, loads remembered credentials from the local user-metadata repository
 * when a database path exists, and then blocks on a check for a newer build. The login handler
 * validates input, asks ApiService for a token and then the typist record, and rejects several
 * account states with message boxes. On success it saves the username (and the password only if
 * remember-me is on), hands the typist and _environment to LoginForm, and marks the dialog OK.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using EvvoTia.Models;
using EvvoTia.Repositories;
using EvvoTia.Services;
using EvvoTia.ViewModels;

namespace EvvoTia.Pages
{
    public partial class Login
    {
        private int _clickCount;
        private string _dbPath;
        /// <summary>
        /// Stays null when no database path is found; later uses go through ?. so login still
        /// works, just without saving anything.
        /// </summary>
        private UserMetadataRepository _userMetadataRepository;
        private TypistFullViewModel _typist;

        private string _username;
        private string _password;
        private bool _rememberMe;
        private string _belvoViaVersion;
        private bool _showLoading;

        [Parameter]
        public LoginForm LoginForm { get; set; }

        [Parameter]
        public ApiService ApiService { get; set; }


        protected override void OnInitialized()
        {
            _belvoViaVersion = "V" + Application.ProductVersion;

            this._dbPath = Utility.GetDatabaseFilePath();
            if (string.IsNullOrEmpty(this._dbPath))
            {
                MessageBox.Show("Unable to create database. Your documents and preferences cannot be saved. Try running the program as an administrator. If that does not work, contact typist support for more information. You can still continue to use the program.", "Alert");
            }
            else
            {
                this._userMetadataRepository = new UserMetadataRepository();
                var userMetadata = _userMetadataRepository.Get();
                // Fields are prefilled only when the saved record has RememberMe set; otherwise
                // the form starts empty.
                if (userMetadata != null && userMetadata.RememberMe)
                {
                    this._username = userMetadata.Username;
                    this._password = userMetadata.Password;
                    this._rememberMe = true;
                }
            }

            // Runs whether or not the database was found, and blocks initialization until its HTTP
            // request finishes because it waits with .Result.
            this.CheckForLatestVersion();
        }

        private void UpdateClickCount()
        {
            _clickCount++;
        }

        private async Task OnLoginButtonClicked()
        {
             // Set before validation so the spinner shows at once; every early return below clears
             // it again.
             _showLoading = true;

            if (string.IsNullOrEmpty(_username))
            {
                MessageBox.Show("Invalid username");
                _showLoading = false;
                return;
            }

            if (string.IsNullOrEmpty(_password))
            {
                MessageBox.Show("Invalid password");
                _showLoading = false;
                return;
            }


            // A null token is the only failure signal checked here and is reported as bad
            // credentials.
            var authToken = await this.ApiService.GetAuthToken(_username, _password, this._environment);
            if (authToken == null)
            {
                _showLoading = false;
                MessageBox.Show("Invalid username or password");
                return;
            }

            _typist = await this.ApiService.GetTypistByEmail(_username);
            if (_typist == null)
            {
                MessageBox.Show("Could not find your account. Contact typist support.");
                _showLoading = false;
                return;
            }

            if (_typist.TypistType == Enums.TypistType.None)
            {
                MessageBox.Show("You are not allowed to login at this time");
                _showLoading = false;
                return;
            }

            // Any non-null lock time rejects the login, whatever its value.
            if (_typist.User.LockedDateTime != null)
            {
                MessageBox.Show("Your account is locked. Contact typist support.");
                _showLoading = false;
                return;
            }

            // With no repository this yields null, so a fresh record is built and the save below
            // is skipped.
            var userMetaData = _userMetadataRepository?.Get();
            if (userMetaData == null)
            {
                userMetaData = new UserMetadata()
                {
                    Username = _username,
                    Password = _rememberMe ? _password : null,
                    RememberMe = _rememberMe
                };
            }
            else
            {
                userMetaData.Username = _username;
                // When remember-me is off the stored password is set to null, which removes one
                // saved earlier.
                userMetaData.Password = _rememberMe ? _password : null;
                userMetaData.RememberMe = _rememberMe;
            }

            _userMetadataRepository?.InsertOrUpdate(userMetaData);

            // The model is updated before the dialog result is set, so whoever reacts to OK
            // already sees the typist and environment.
            this.LoginForm.UpdateLoginModel(_typist, _environment);
            this.LoginForm.DialogResult = DialogResult.OK;
            _showLoading = false;
        }

        private void CheckForLatestVersion()
        {
            using (var httpClient = new HttpClient())
            {
                // The base address comes from EVVOTIA_DOWNLOADS_URL when set, otherwise a built-in
                // default; any non-success status silently skips the update check.
                var response = httpClient.GetAsync((Environment.GetEnvironmentVariable("EVVOTIA_DOWNLOADS_URL") ?? "https://downloads.example/publicbinaries") + "/CurrentBelvoViaVersion.txt").Result;

                if (!response.IsSuccessStatusCode)
                {
                    return;
                }

                var version = response.Content.ReadAsStringAsync().Result;
                // Plain string equality, so a trailing newline in the downloaded text counts as a
                // different version and triggers the prompt.
                if (version == Application.ProductVersion)
                {
                    return;
                }

                DialogResult dialogResult = MessageBox.Show("There is a new version available(V" + version + "). Would you like to download it? Click Yes to immediately start the download. Please delete the old version and replace it with the new one.", "Update", MessageBoxButtons.YesNo);
                if (dialogResult != DialogResult.Yes)
                {
                    return;
                }

                var downloadAddress = (Environment.GetEnvironmentVariable("EVVOTIA_DOWNLOADS_URL") ?? "https://downloads.example/publicbinaries") + "/EvvoTia.exe";

                // UseShellExecute passes the address to the system's default handler so the file
                // is downloaded outside the app.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = downloadAddress,
                    UseShellExecute = true
                });

                // The app exits right after starting the download so the user can replace the
                // executable.
                Environment.Exit(1);
            }
        }
    }
}

using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using EvvoTia.Repositories;
using EvvoTia.Services;

namespace EvvoTia.Tests
{
    // The login dialog end to end: the real LoginForm and its Login page in the BlazorWebView
    // stand-in, rendered by headless Chromium (driven through its debugging port), against the
    // stand-in server that build/test.sh starts.
    public class LoginTests
    {
        // Before the first dialog opens: the browser is headless, with a debugging port.
        static LoginTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable("EVVOTIA_BROWSER", $"chromium --headless=new --remote-debugging-port={port}");
            // The update check compares the program's version (its entry assembly's) with the server's.
            Assembly.SetEntryAssembly(typeof(LoginForm).Assembly);
        }

        // Shows a LoginForm on the sessions' UI thread; the task ends with the dialog's result.
        static (LoginForm, Task<DialogResult>) ShowLoginForm()
        {
            var created = new TaskCompletionSource<LoginForm>();
            var closed = new TaskCompletionSource<DialogResult>();
            MainFormSession.StartOnUiThread(() =>
            {
                try
                {
                    using var form = new LoginForm(new ApiService());
                    created.SetResult(form);
                    closed.SetResult(form.ShowDialog());
                }
                catch (Exception ex)
                {
                    created.TrySetException(ex);
                    closed.TrySetException(ex);
                }
            });
            return (created.Task.Result, closed.Task);
        }

        // The login page of the dialog, once it waits for the typist.
        static Task<CdpPage> OpenedPage(LoginForm form) => MainFormSession.PageOf(form, "document.querySelector('button.btn-primary') !== null");

        // Types the login into the page and clicks Login, as the typist does.
        internal static Task LogIn(CdpPage page, string username, string password) => page.Evaluate($$"""
            (async () => {
            const set = (element, value) => { element.value = value; element.dispatchEvent(new Event('change', { bubbles: true })); };
            set(document.querySelector('input[type=email]'), {{JsonSerializer.Serialize(username)}});
            set(document.querySelector('input[type=password]'), {{JsonSerializer.Serialize(password)}});
            await new Promise(r => setTimeout(r, 200));
            document.querySelector('button.btn-primary').click();
            })()
            """);

        [Fact]
        public async Task A_wrong_password_is_refused_and_a_good_login_closes_the_dialog_with_the_typist_and_the_chosen_environment()
        {
            var (form, closed) = ShowLoginForm();
            using var page = await OpenedPage(form);

            await LogIn(page, "typist@evvotia.test", "wrong");
            Assert.Equal(": Invalid username or password", await MainFormSession.NextMessageBox());
            Assert.False(closed.IsCompleted);

            // Ten clicks on the version offer the environments; Dev is chosen.
            await page.Evaluate("(async () => { for (let i = 0; i < 10; i++) { document.querySelector('span').click(); await new Promise(r => setTimeout(r, 50)); } })()");
            Assert.True(await page.WaitFor("document.querySelector('select') !== null"));
            await page.Set("select", "Dev");
            await LogIn(page, "typist@evvotia.test", "Typist#1");

            Assert.Same(closed, await Task.WhenAny(closed, Task.Delay(30000)));
            Assert.Equal(DialogResult.OK, closed.Result);
            Assert.Equal("typist@evvotia.test", form.LoginModel.Typist.User.EmailAddress);
            Assert.Equal(1, form.LoginModel.Typist.Id);
            Assert.Equal(EvlaLinEnvironment.Dev, form.LoginModel.Environment);
            // Remember me was not ticked: the password is not kept in the local store.
            Assert.Null(new UserMetadataRepository().Get().Password);
        }

        [Fact]
        public async Task Without_a_local_store_the_typist_is_told_and_still_logs_in()
        {
            // The store's folder cannot be made under a file.
            var dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            var file = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", file);
            try
            {
                var (form, closed) = ShowLoginForm();
                Assert.StartsWith("Alert: Unable to create database.", await MainFormSession.NextMessageBox());
                using var page = await OpenedPage(form);
                await LogIn(page, "typist@evvotia.test", "Typist#1");
                Assert.Same(closed, await Task.WhenAny(closed, Task.Delay(30000)));
                Assert.Equal(DialogResult.OK, closed.Result);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
                File.Delete(file);
            }
        }

        [Fact]
        public async Task A_newer_version_on_the_server_is_offered_before_the_login_page_shows()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var downloads = new HttpListener();
            downloads.Prefixes.Add($"http://127.0.0.1:{port}/");
            downloads.Start();
            _ = Task.Run(async () =>
            {
                var context = await downloads.GetContextAsync();
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("9.9.9"));
                context.Response.Close();
            });
            var address = Environment.GetEnvironmentVariable("EVVOTIA_DOWNLOADS_URL");
            Environment.SetEnvironmentVariable("EVVOTIA_DOWNLOADS_URL", $"http://127.0.0.1:{port}");
            try
            {
                var (form, closed) = ShowLoginForm();
                Assert.StartsWith("Update: There is a new version available(V9.9.9).", await MainFormSession.NextMessageBox());
                // Declined: the login page shows and waits for the typist.
                using var page = await OpenedPage(form);
                Assert.False(closed.IsCompleted);
                form.Invoke(new Action(form.Close));
                Assert.Same(closed, await Task.WhenAny(closed, Task.Delay(10000)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("EVVOTIA_DOWNLOADS_URL", address);
            }
        }
    }
}

using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using EvvoTia.Services;

namespace EvvoTia.Tests
{
    // The login dialog end to end: the real LoginForm and its Login page in the BlazorWebView
    // stand-in, rendered by headless Chromium (driven through its debugging port), against the
    // stand-in server that build/test.sh starts.
    public class LoginTests
    {
        static readonly int DebuggingPort = UseHeadlessBrowser();

        static int UseHeadlessBrowser()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable("EVVOTIA_BROWSER", $"chromium --headless=new --remote-debugging-port={port}");
            // The update check compares the program's version (its entry assembly's) with the server's.
            Assembly.SetEntryAssembly(typeof(LoginForm).Assembly);
            return port;
        }

        // Shows a LoginForm on a UI thread of its own; the task ends with the dialog's result.
        static (LoginForm, Task<DialogResult>) ShowLoginForm()
        {
            var created = new TaskCompletionSource<LoginForm>();
            var closed = new TaskCompletionSource<DialogResult>();
            var thread = new Thread(() =>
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
            }) { IsBackground = true };
            thread.Start();
            return (created.Task.Result, closed.Task);
        }

        static async Task<Page> OpenedPage(HashSet<string> before)
        {
            using var http = new HttpClient();
            for (var deadline = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < deadline; await Task.Delay(200))
            {
                try
                {
                    var targets = JsonDocument.Parse(await http.GetStringAsync($"http://127.0.0.1:{DebuggingPort}/json")).RootElement;
                    foreach (var target in targets.EnumerateArray())
                    {
                        if (target.GetProperty("type").GetString() == "page" && !before.Contains(target.GetProperty("id").GetString()))
                        {
                            var page = await Page.Connect(target.GetProperty("webSocketDebuggerUrl").GetString());
                            if (await page.Evaluate("document.querySelector('button.btn-primary') !== null") == "True")
                            {
                                return page;
                            }
                            page.Dispose();
                        }
                    }
                }
                catch (HttpRequestException)
                {
                }
            }
            throw new TimeoutException("the login page did not open");
        }

        static async Task<HashSet<string>> OpenPages()
        {
            try
            {
                using var http = new HttpClient();
                var targets = JsonDocument.Parse(await http.GetStringAsync($"http://127.0.0.1:{DebuggingPort}/json")).RootElement;
                return targets.EnumerateArray().Select(t => t.GetProperty("id").GetString()).ToHashSet();
            }
            catch (HttpRequestException)
            {
                return new HashSet<string>();
            }
        }

        [Fact]
        public async Task A_good_login_closes_the_dialog_with_the_typist_and_the_chosen_environment()
        {
            var before = await OpenPages();
            var (form, closed) = ShowLoginForm();
            using var page = await OpenedPage(before);

            // Ten clicks on the version offer the environments; Dev is chosen.
            await page.Evaluate("(async () => { for (let i = 0; i < 10; i++) { document.querySelector('span').click(); await new Promise(r => setTimeout(r, 50)); } })()");
            Assert.True(await page.WaitFor("document.querySelector('select') !== null"));
            await page.Evaluate("""
                (async () => {
                const set = (element, value) => { element.value = value; element.dispatchEvent(new Event('change', { bubbles: true })); };
                set(document.querySelector('select'), 'Dev');
                set(document.querySelector('input[type=email]'), 'typist@evvotia.test');
                set(document.querySelector('input[type=password]'), 'Typist#1');
                await new Promise(r => setTimeout(r, 200));
                document.querySelector('button.btn-primary').click();
                })()
                """);

            Assert.Same(closed, await Task.WhenAny(closed, Task.Delay(30000)));
            Assert.Equal(DialogResult.OK, closed.Result);
            Assert.Equal("typist@evvotia.test", form.LoginModel.Typist.User.EmailAddress);
            Assert.Equal(1, form.LoginModel.Typist.Id);
            Assert.Equal(EvlaLinEnvironment.Dev, form.LoginModel.Environment);
        }

        [Fact]
        public async Task The_update_check_lets_the_login_page_show_when_the_versions_match()
        {
            using var http = new HttpClient();
            var serverVersion = await http.GetStringAsync(Environment.GetEnvironmentVariable("EVVOTIA_DOWNLOADS_URL") + "/CurrentBelvoViaVersion.txt");
            Assert.Equal(Application.ProductVersion, serverVersion);

            var before = await OpenPages();
            var (form, closed) = ShowLoginForm();
            // No update prompt held the page back: it shows the version and waits for the typist.
            using var page = await OpenedPage(before);
            Assert.Equal("V" + serverVersion, await page.Evaluate("document.querySelector('span').textContent"));
            Assert.False(closed.IsCompleted);

            form.Invoke(new Action(form.Close));
            Assert.Same(closed, await Task.WhenAny(closed, Task.Delay(10000)));
            Assert.Equal(DialogResult.Cancel, closed.Result);
        }

        // A page of the browser, driven through the DevTools protocol.
        sealed class Page : IDisposable
        {
            readonly ClientWebSocket _socket = new();
            int _id;

            public static async Task<Page> Connect(string url)
            {
                var page = new Page();
                await page._socket.ConnectAsync(new Uri(url), CancellationToken.None);
                return page;
            }

            public async Task<string> Evaluate(string expression)
            {
                var id = ++_id;
                var request = JsonSerializer.Serialize(new { id, method = "Runtime.evaluate", @params = new { expression, awaitPromise = true, returnByValue = true } });
                await _socket.SendAsync(Encoding.UTF8.GetBytes(request), WebSocketMessageType.Text, true, CancellationToken.None);
                var buffer = new byte[1 << 16];
                while (true)
                {
                    var message = new MemoryStream();
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await _socket.ReceiveAsync(buffer, CancellationToken.None);
                        message.Write(buffer, 0, result.Count);
                    }
                    while (!result.EndOfMessage);
                    var answer = JsonDocument.Parse(message.ToArray()).RootElement;
                    if (answer.TryGetProperty("id", out var answerId) && answerId.GetInt32() == id)
                    {
                        var value = answer.GetProperty("result").GetProperty("result");
                        return value.TryGetProperty("value", out var v) ? v.ToString() : null;
                    }
                }
            }

            public async Task<bool> WaitFor(string condition)
            {
                for (var i = 0; i < 50; i++)
                {
                    if (await Evaluate(condition) == "True")
                    {
                        return true;
                    }
                    await Task.Delay(100);
                }
                return false;
            }

            public void Dispose() => _socket.Dispose();
        }
    }
}

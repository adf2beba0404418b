using System.Net.Http;
using System.Net.Http.Json;
using System.Net.WebSockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using EvvoTia.Services;

// The sessions share one browser and one server; their tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvvoTia.Tests
{
	// A real MainForm on the tests' UI thread, logged in through its Login page in headless
	// Chromium (the browser LoginTests sets up), with the pages of its views driven through the
	// DevTools protocol: `using var session = new MainFormSession("typist@evvotia.test", "Typist#1");`.
	public sealed class MainFormSession : IDisposable
	{
		static readonly HttpClient Http = new();
		static readonly System.Collections.Concurrent.BlockingCollection<string> MessageBoxes = new();
		static readonly Lazy<Control> UiThread = new(StartUiThread);
		readonly TaskCompletionSource _ended = new();

		public MainForm Form { get; }
		public NotificationService NotificationService { get; }

		/// <summary>Ends when the window has closed.</summary>
		public Task Closed => _ended.Task;

		// One UI thread for every session, as the program has: a window that closes leaves its loop running.
		static Control StartUiThread()
		{
			var started = new TaskCompletionSource<Control>();
			new Thread(() =>
			{
				var anchor = new Control();
				anchor.CreateControl();
				// Message boxes would wait for a click: each is closed as it shows, its caption and text kept.
				var messageBoxes = new System.Windows.Forms.Timer { Interval = 200 };
				messageBoxes.Tick += (_, _) =>
				{
					foreach (var box in Application.OpenForms.OfType<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
					{
						MessageBoxes.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box));
						box.Close();
					}
				};
				messageBoxes.Start();
				started.SetResult(anchor);
				Application.Run();
			}) { IsBackground = true }.Start();
			return started.Task.Result;
		}

		public MainFormSession(string username, string password)
		{
			// LoginTests chooses the browser's debugging port; its setting must be in place before the browser starts.
			RuntimeHelpers.RunClassConstructor(typeof(LoginTests).TypeHandle);
			var created = new TaskCompletionSource<MainForm>();
			StartOnUiThread(() =>
			{
				try
				{
					var form = new MainForm();
					form.FormClosed += (_, _) => _ended.TrySetResult();
					created.SetResult(form);
					form.Show();
				}
				catch (Exception ex)
				{
					created.TrySetException(ex);
				}
			});

			LoginForm loginForm = null;
			for (var deadline = DateTime.UtcNow.AddSeconds(60); loginForm == null && DateTime.UtcNow < deadline; Thread.Sleep(100))
			{
				loginForm = Invoke(() => Application.OpenForms.OfType<LoginForm>().LastOrDefault());
			}
			using (var login = PageOf(loginForm ?? throw new TimeoutException("the login dialog did not open"),
				"document.querySelector('input[type=password]') !== null && document.querySelector('button.btn-primary:not([disabled])') !== null").Result)
			{
				// A login that has not opened the window after a while is tried again, as the typist would.
				for (var tries = 0; tries < 3 && !created.Task.Wait(tries == 0 ? 0 : 20000); tries++)
				{
					try
					{
						LoginTests.LogIn(login, username, password).Wait();
					}
					catch (AggregateException ex) when (ex.InnerException is WebSocketException)
					{
						// The dialog closed (and its page with it) meanwhile
					}
				}
			}
			if (!created.Task.Wait(60000))
			{
				throw new TimeoutException("the main window was not created after the login");
			}
			Form = created.Task.Result;
			SpinWait.SpinUntil(() => Form.IsHandleCreated, 10000);
			NotificationService = (NotificationService)ViewOf(typeof(EvvoTia.Pages.Status)).RootComponents[0].Parameters[nameof(NotificationService)];
		}

		public static int DebuggingPort => int.Parse(System.Text.RegularExpressions.Regex.Match(
			Environment.GetEnvironmentVariable("EVVOTIA_BROWSER"), @"--remote-debugging-port=(\d+)").Groups[1].Value);

		static async Task<JsonElement> Targets() =>
			JsonDocument.Parse(await Http.GetStringAsync($"http://127.0.0.1:{DebuggingPort}/json")).RootElement;

		/// <summary>The page of the view of a form (of any thread), once the condition holds in it.</summary>
		public static async Task<CdpPage> PageOf(Form form, string condition)
		{
			for (var deadline = DateTime.UtcNow.AddSeconds(60); DateTime.UtcNow < deadline; await Task.Delay(200))
			{
				var url = !form.IsHandleCreated ? null : ((Uri)form.Invoke(new Func<Uri>(() => form.Controls.OfType<BlazorWebView>().First().Url)))?.ToString();
				if (url == null)
				{
					continue;
				}
				try
				{
					foreach (var target in (await Targets()).EnumerateArray())
					{
						if (target.GetProperty("type").GetString() != "page" || !target.GetProperty("url").GetString().StartsWith(url))
						{
							continue;
						}
						var page = await CdpPage.Connect(target.GetProperty("webSocketDebuggerUrl").GetString());
						if (await page.Evaluate(condition) == "True")
						{
							return page;
						}
						page.Dispose();
					}
				}
				catch (Exception ex) when (ex is HttpRequestException or WebSocketException)
				{
					// The browser is starting, or a page closed meanwhile
				}
			}
			throw new TimeoutException($"the page of {form.Text} did not show");
		}

		public T Invoke<T>(Func<T> function) => OnUiThread(function);

		/// <summary>Runs the function on the sessions' UI thread and returns its result, with no session needed.</summary>
		public static T OnUiThread<T>(Func<T> function) => (T)UiThread.Value.Invoke(function);

		public void Invoke(Action action) => UiThread.Value.Invoke(action);

		/// <summary>A control of the window by its field name (e.g. "wordPdfViewer").</summary>
		public T Field<T>(string name) => (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);

		/// <summary>The name of the selected tab page (e.g. "wordTabPage").</summary>
		public string SelectedTab => Invoke(() => Field<TabControl>("mainTabControl").SelectedTab?.Name);

		BlazorWebView ViewOf(Type component) => typeof(MainForm).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
			.Where(f => f.FieldType == typeof(BlazorWebView))
			.Select(f => (BlazorWebView)f.GetValue(Form))
			.First(v => v.RootComponents.Any(c => c.ComponentType == component));

		/// <summary>
		/// The page of the view that hosts TComponent, once the view has started and rendered. A view
		/// starts when it is first shown: if it has not, its tab is selected, as the typist would.
		/// </summary>
		public async Task<CdpPage> PageOf<TComponent>()
		{
			var view = ViewOf(typeof(TComponent));
			for (var deadline = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < deadline; await Task.Delay(200))
			{
				var url = Invoke(() =>
				{
					if (view.Url == null && view.Parent is TabPage { Parent: TabControl tabs } tab)
					{
						tabs.SelectedTab = tab;
					}
					return view.Url;
				})?.ToString();
				if (url == null)
				{
					continue;
				}
				foreach (var target in (await Targets()).EnumerateArray())
				{
					if (target.GetProperty("type").GetString() == "page" && target.GetProperty("url").GetString().StartsWith(url))
					{
						var page = await CdpPage.Connect(target.GetProperty("webSocketDebuggerUrl").GetString());
						if (await page.WaitFor("document.querySelector('#app') !== null && document.querySelector('#app').children.length > 0"))
						{
							return page;
						}
						page.Dispose();
					}
				}
			}
			throw new TimeoutException($"the page of {typeof(TComponent).Name} did not show");
		}

		/// <summary>Waits for an open form of type T on the session's thread (e.g. a form a page opened).</summary>
		public async Task<T> OpenForm<T>(Func<T, bool> where = null) where T : Form
		{
			for (var deadline = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < deadline; await Task.Delay(100))
			{
				var form = Invoke(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => where == null || where(f)));
				if (form != null)
				{
					return form;
				}
			}
			throw new TimeoutException($"no {typeof(T).Name} opened");
		}

		/// <summary>The next message box shown since the session began (each is closed as it shows): its caption and text.</summary>
		public Task<string> CloseMessageBox() => NextMessageBox();

		/// <summary>Waits until no message box is open, so the page takes the next click.</summary>
		public Task<bool> NoMessageBoxOpen() => WaitUntil(() => !Application.OpenForms.OfType<Form>().Any(f => f.GetType().Name == "MessageBoxForm"));

		public static async Task<string> NextMessageBox()
		{
			return await Task.Run(() => MessageBoxes.TryTake(out var box, 20000) ? box : throw new TimeoutException("no message box showed"));
		}

		/// <summary>Runs the action on the sessions' UI thread (where a dialog may run), its message boxes read from the start.</summary>
		public static void StartOnUiThread(Action action)
		{
			while (MessageBoxes.TryTake(out _))
			{
			}
			UiThread.Value.BeginInvoke(action);
		}

		/// <summary>Waits until the condition, checked on the UI thread, holds.</summary>
		public async Task<bool> WaitUntil(Func<bool> condition, int seconds = 20)
		{
			for (var deadline = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < deadline; await Task.Delay(100))
			{
				if (Invoke(condition))
				{
					return true;
				}
			}
			return false;
		}

		public void Dispose()
		{
			foreach (var box in MessageBoxes)
			{
				Console.WriteLine($"{Form.Typist?.User.EmailAddress}: unread message box {box}");
			}
			// Mono drops a close that comes while a message box (a broadcast) is up: it is asked again.
			for (var tries = 0; tries < 3 && !_ended.Task.IsCompleted; tries++)
			{
				UiThread.Value.BeginInvoke(new Action(() =>
				{
					if (!Form.IsDisposed)
					{
						Form.Close();
					}
				}));
				_ended.Task.Wait(10000);
			}
		}
	}

	// The stand-in server's state as a signed-in user sees it through the typist API.
	public static class StandInServer
	{
		static readonly HttpClient Http = new();
		static string Url(string path) => Environment.GetEnvironmentVariable("EVVOTIA_TYPIST_API_URL") + path;

		public static async Task<JsonElement> Get(string username, string password, string path)
		{
			var token = await (await Http.PostAsync(Url("/identity/typist/token"), JsonContent.Create(new { email = username, password }))).Content.ReadAsStringAsync();
			using var request = new HttpRequestMessage(HttpMethod.Get, Url(path));
			request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
			using var response = await Http.SendAsync(request);
			response.EnsureSuccessStatusCode();
			return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.Clone();
		}
	}

	// A page of the browser, driven through the DevTools protocol.
	public sealed class CdpPage : IDisposable
	{
		readonly ClientWebSocket _socket = new();
		int _id;

		public static async Task<CdpPage> Connect(string url)
		{
			var page = new CdpPage();
			await page._socket.ConnectAsync(new Uri(url), CancellationToken.None);
			return page;
		}

		public async Task<string> Evaluate(string expression)
		{
			var value = (await Send("Runtime.evaluate", new { expression, awaitPromise = true, returnByValue = true })).GetProperty("result");
			return value.TryGetProperty("value", out var v) ? v.ToString() : null;
		}

		/// <summary>Sends a DevTools command to the page (e.g. "Emulation.setTimezoneOverride"); its result.</summary>
		public async Task<JsonElement> Send(string method, object parameters)
		{
			var id = ++_id;
			var request = JsonSerializer.Serialize(new { id, method, @params = parameters });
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
					return answer.GetProperty("result").Clone();
				}
			}
		}

		public async Task<bool> WaitFor(string condition, int seconds = 20)
		{
			for (var deadline = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < deadline; await Task.Delay(100))
			{
				if (await Evaluate(condition) == "True")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Clicks the first element matching the selector whose text is the given text (trimmed), once it shows.</summary>
		public async Task Click(string text, string selector = "button")
		{
			var find = $"[...document.querySelectorAll({JsonSerializer.Serialize(selector)})].find(e => e.textContent.trim() === {JsonSerializer.Serialize(text)} && !e.disabled)";
			Assert.True(await WaitFor(find + " !== undefined"), $"no {selector} '{text}' on the page");
			await Evaluate(find + ".click()");
		}

		/// <summary>Double-clicks the first element matching the selector whose text holds the given text, once it shows.</summary>
		public async Task DoubleClick(string text, string selector = "td")
		{
			var find = $"[...document.querySelectorAll({JsonSerializer.Serialize(selector)})].find(e => e.textContent.includes({JsonSerializer.Serialize(text)}))";
			Assert.True(await WaitFor(find + " !== undefined"), $"no {selector} with '{text}' on the page");
			await Evaluate(find + ".dispatchEvent(new MouseEvent('dblclick', { bubbles: true }))");
		}

		/// <summary>Sets an input's value and raises its change event (what @bind listens to).</summary>
		public Task Set(string selector, string value) => Evaluate($$"""
			(() => { const e = document.querySelector({{JsonSerializer.Serialize(selector)}}); e.value = {{JsonSerializer.Serialize(value)}};
			e.dispatchEvent(new Event('input', { bubbles: true })); e.dispatchEvent(new Event('change', { bubbles: true })); })()
			""");

		public Task<string> Text() => Evaluate("document.body.innerText");

		public void Dispose() => _socket.Dispose();
	}
}

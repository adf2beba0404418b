// Stand-in part of Microsoft.AspNetCore.Components.WebView.WindowsForms: the WebViewManager of one
// view. Its page and files are served on a loopback HTTP listener (127.0.0.1, a free port) from
// TryGetResponseContent; the IPC messages travel over a WebSocket on the same listener, wired to
// window.external.sendMessage/receiveMessage by a script put into the host page.
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading.Channels;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.FileProviders;

namespace Microsoft.AspNetCore.Components.WebView.WindowsForms
{
	/// <summary>
	/// The library's WebView2-based manager hands pages and messages to its WebView2 control. Here,
	/// messages posted before the page's socket opens wait in _outgoing. Escape, function keys and
	/// Ctrl or Alt chords pressed in the page come back as Keys through _keyDown on the dispatcher.
	/// </summary>
	internal sealed class LoopbackWebViewManager : WebViewManager
	{
		private const string SocketPath = "/_webview/ipc";
		private const string KeyPrefix = "__webview:key:";
		private readonly HttpListener _listener;
		private readonly Uri _baseUri;
		private readonly string _title;
		private readonly Action<Keys> _keyDown;
		private readonly Channel<string> _outgoing = Channel.CreateUnbounded<string>();
		private readonly CancellationTokenSource _stopping = new();
		private WebSocket? _socket;

		private LoopbackWebViewManager(IServiceProvider services, Dispatcher dispatcher, HttpListener listener, Uri baseUri, IFileProvider files, string hostPage, string title, Action<Keys> keyDown)
			: base(services, dispatcher, baseUri, files, new JSComponentConfigurationStore(), hostPage)
		{
			_listener = listener;
			_baseUri = baseUri;
			_title = title;
			_keyDown = keyDown;
			_ = Task.Run(ServeAsync);
			_ = Task.Run(SendLoopAsync);
		}

		public static LoopbackWebViewManager Start(IServiceProvider services, Dispatcher dispatcher, IFileProvider files, string hostPage, string title, Action<Keys> keyDown)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var baseUri = new Uri($"http://127.0.0.1:{port}/");
			var listener = new HttpListener();
			listener.Prefixes.Add(baseUri.ToString());
			listener.Start();
			return new LoopbackWebViewManager(services, dispatcher, listener, baseUri, files, hostPage, title, keyDown);
		}

		public Uri BaseUri => _baseUri;

		/// <summary>
		/// The library's manager navigates its WebView2 control here; this stub passes the address
		/// to Browser.Open instead.
		/// </summary>
		protected override void NavigateCore(Uri absoluteUri) => Browser.Open(absoluteUri.ToString());

		/// <summary>
		/// Where the library's manager posts straight to WebView2, this only queues: the unbounded
		/// channel keeps each message until SendLoopAsync, polling every 50 ms, finds the page's
		/// socket open.
		/// </summary>
		protected override void SendMessage(string message) => _outgoing.Writer.TryWrite(message);

		// Asks the page to close its window (for a browser that has no window in the control).
		public void ClosePage() => _outgoing.Writer.TryWrite("__webview:close");

		private async Task ServeAsync()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await _listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => HandleAsync(context));
			}
		}

		private async Task HandleAsync(HttpListenerContext context)
		{
			var response = context.Response;
			try
			{
				if (context.Request.Url!.AbsolutePath == SocketPath && context.Request.IsWebSocketRequest)
				{
					var socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
					_socket = socket;
					await ReceiveLoopAsync(socket);
					return;
				}
				var url = context.Request.Url.ToString();
				if (!TryGetResponseContent(url, Path.GetExtension(context.Request.Url.AbsolutePath) == "", out var status, out var statusMessage, out var content, out var headers))
				{
					response.StatusCode = 404;
					response.Close();
					return;
				}
				response.StatusCode = status;
				response.StatusDescription = statusMessage;
				foreach (var header in headers)
				{
					if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
					{
						response.ContentType = header.Value;
					}
					else if (!header.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
					{
						response.Headers[header.Key] = header.Value;
					}
				}
				using (content)
				{
					if (response.ContentType?.StartsWith("text/html") == true)
					{
						var page = await new StreamReader(content).ReadToEndAsync();
						var bytes = Encoding.UTF8.GetBytes(InjectBridge(page));
						response.ContentLength64 = bytes.Length;
						await response.OutputStream.WriteAsync(bytes);
					}
					else
					{
						await content.CopyToAsync(response.OutputStream);
					}
				}
				response.Close();
			}
			catch (Exception)
			{
				response.Abort();
			}
		}

		// The bridge must exist before blazor.webview.js runs, so it goes first in <head>.
		private string InjectBridge(string page)
		{
			var script = "<script>(function () {"
				+ "var socket = new WebSocket('ws://' + location.host + '" + SocketPath + "'), pending = [], receivers = [];"
				+ "socket.onopen = function () { pending.forEach(function (m) { socket.send(m); }); pending = null; };"
				+ "socket.onmessage = function (e) { if (e.data === '__webview:close') { window.close(); return; } receivers.forEach(function (r) { r(e.data); }); };"
				+ "window.external = { sendMessage: function (m) { if (pending) { pending.push(m); } else { socket.send(m); } }, receiveMessage: function (r) { receivers.push(r); } };"
				+ "document.addEventListener('keydown', function (e) { if (e.key === 'Escape' || e.ctrlKey || e.altKey || /^F[0-9]+$/.test(e.key)) {"
				+ " window.external.sendMessage('" + KeyPrefix + "' + e.keyCode + ',' + e.ctrlKey + ',' + e.altKey + ',' + e.shiftKey); } });"
				+ "document.title = '" + _title + "';"
				+ "})();</script>";
			var head = page.IndexOf("<head>", StringComparison.OrdinalIgnoreCase);
			return head < 0 ? script + page : page.Insert(head + "<head>".Length, script);
		}

		private async Task ReceiveLoopAsync(WebSocket socket)
		{
			var buffer = new byte[64 * 1024];
			var message = new MemoryStream();
			while (socket.State == WebSocketState.Open && !_stopping.IsCancellationRequested)
			{
				var result = await socket.ReceiveAsync(buffer, _stopping.Token);
				if (result.MessageType == WebSocketMessageType.Close)
				{
					break;
				}
				message.Write(buffer, 0, result.Count);
				if (!result.EndOfMessage)
				{
					continue;
				}
				var text = Encoding.UTF8.GetString(message.ToArray());
				message.SetLength(0);
				if (text.StartsWith(KeyPrefix))
				{
					var parts = text[KeyPrefix.Length..].Split(',');
					var key = (Keys)int.Parse(parts[0]) | (parts[1] == "true" ? Keys.Control : 0) | (parts[2] == "true" ? Keys.Alt : 0) | (parts[3] == "true" ? Keys.Shift : 0);
					_ = Dispatcher.InvokeAsync(() => _keyDown(key));
				}
				else
				{
					_ = Dispatcher.InvokeAsync(() => MessageReceived(_baseUri, text));
				}
			}
		}

		private async Task SendLoopAsync()
		{
			try
			{
				await foreach (var message in _outgoing.Reader.ReadAllAsync(_stopping.Token))
				{
					while (_socket?.State != WebSocketState.Open)
					{
						await Task.Delay(50, _stopping.Token);
					}
					try
					{
						await _socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, _stopping.Token);
					}
					catch (WebSocketException)
					{
					}
				}
			}
			catch (Exception)
			{
			}
		}

		protected override async ValueTask DisposeAsyncCore()
		{
			await base.DisposeAsyncCore();
			await Task.Delay(500);
			_stopping.Cancel();
			_listener.Close();
		}
	}
}

// Stands in for Microsoft.AspNetCore.Components.WebView.WindowsForms.BlazorWebView (WebView2 is not
// on these machines): the members the program uses. Components render in-process on the form's UI
// thread; the page shows in a Chromium window put inside the control (see Browser, X11Embedding).
using Microsoft.Extensions.FileProviders;

namespace Microsoft.AspNetCore.Components.WebView.WindowsForms
{
	public class BlazorWebView : ContainerControl
	{
		private readonly WebViewControl _webView = new() { Dock = DockStyle.Fill };
		private readonly string _title = "webview-" + Guid.NewGuid().ToString("N");
		private LoopbackWebViewManager? _manager;
		private System.Windows.Forms.Timer? _findWindow;
		private IntPtr _window;
		private Form? _form;
		private string? _hostPage;
		private IServiceProvider? _services;

		public BlazorWebView()
		{
			Controls.Add(_webView);
			_webView.SizeChanged += (_, _) =>
			{
				if (_window != IntPtr.Zero)
				{
					X11Embedding.Resize(_window, _webView.ClientSize.Width, _webView.ClientSize.Height);
				}
			};
			RootComponents = new RootComponentsCollection(this);
		}

		/// <summary>Path of the host page, relative to the program's folder (e.g. wwwroot\index.html).</summary>
		public string? HostPage
		{
			get => _hostPage;
			set
			{
				_hostPage = value;
				StartIfReady();
			}
		}

		public IServiceProvider? Services
		{
			get => _services;
			set
			{
				_services = value;
				StartIfReady();
			}
		}

		public RootComponentsCollection RootComponents { get; }

		/// <summary>The control that shows the page; raises KeyDown for Escape, function keys and Ctrl/Alt chords typed in it.</summary>
		public Control WebView => _webView;

		/// <summary>The address of the running page (null until the view has started).</summary>
		public Uri? Url => _manager?.BaseUri;

		/// <summary>Files of the view: the host page's folder, then the static web assets of the build.</summary>
		public virtual IFileProvider CreateFileProvider(string contentRootDir)
		{
			var providers = new List<IFileProvider>();
			if (Directory.Exists(contentRootDir))
			{
				providers.Add(new PhysicalFileProvider(contentRootDir));
			}
			if (StaticWebAssetsFileProvider.FromAppDirectory(AppContext.BaseDirectory) is { } assets)
			{
				providers.Add(assets);
			}
			return new CompositeFileProvider(providers);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			StartIfReady();
		}

		internal void StartIfReady()
		{
			if (_manager != null || !IsHandleCreated || HostPage == null || Services == null)
			{
				return;
			}
			var hostPage = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, HostPage.Replace('\\', '/')));
			var contentRoot = Path.GetDirectoryName(hostPage)!;
			var dispatcher = new ControlDispatcher(this);
			_manager = LoopbackWebViewManager.Start(Services, dispatcher, CreateFileProvider(contentRoot), Path.GetRelativePath(contentRoot, hostPage), _title, RaiseKeyDown);
			foreach (var component in RootComponents)
			{
				_ = _manager.AddRootComponentAsync(component.ComponentType, component.Selector, ParameterView.FromDictionary(component.Parameters));
			}
			_manager.Navigate("/");
			_form = FindForm();
			if (_form != null)
			{
				_form.FormClosed += OnFormClosed;
			}
			if (!Browser.OpensWindows)
			{
				return;
			}
			_findWindow = new System.Windows.Forms.Timer { Interval = 100 };
			var tries = 0;
			_findWindow.Tick += (_, _) =>
			{
				_window = X11Embedding.FindWindow(_title);
				if (_window != IntPtr.Zero && !X11Embedding.Embed(_window, _webView.Handle, _webView.ClientSize.Width, _webView.ClientSize.Height))
				{
					_window = IntPtr.Zero;
				}
				if (_window != IntPtr.Zero || ++tries > 300)
				{
					_findWindow.Stop();
				}
			};
			_findWindow.Start();
		}

		internal void Add(RootComponent component)
		{
			if (_manager != null)
			{
				_ = _manager.Dispatcher.InvokeAsync(() => _manager.AddRootComponentAsync(component.ComponentType, component.Selector, ParameterView.FromDictionary(component.Parameters)));
			}
			else
			{
				StartIfReady();
			}
		}

		private void RaiseKeyDown(Keys keyData) => _webView.RaiseKeyDown(new KeyEventArgs(keyData));

		private void OnFormClosed(object? sender, FormClosedEventArgs e) => Dispose();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_form != null)
				{
					_form.FormClosed -= OnFormClosed;
				}
				_findWindow?.Dispose();
				if (_window != IntPtr.Zero)
				{
					X11Embedding.Close(_window);
					_window = IntPtr.Zero;
				}
				if (_manager != null)
				{
					_manager.ClosePage();
					_ = _manager.DisposeAsync().AsTask();
					_manager = null;
				}
			}
			base.Dispose(disposing);
		}

		private sealed class WebViewControl : Control
		{
			public void RaiseKeyDown(KeyEventArgs e) => OnKeyDown(e);
		}
	}
}

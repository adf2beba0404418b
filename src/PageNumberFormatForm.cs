/*
 * Hosts the page-number Blazor component in a WebView dialog that closes on Escape. The
 * constructor builds a separate service provider for the view and mounts the component on the host
 * page's #app element. It passes the NotificationService and the form itself as parameters keyed
 * by nameof names, which must match the component's parameter names. The KeyDown handler added
 * here is removed when the form closes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Input;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.Extensions.DependencyInjection;
using EvvoTia.Pages;
using EvvoTia.Services;
using Keyboard = System.Windows.Input.Keyboard;

namespace EvvoTia
{
	public partial class PageNumberFormatForm : System.Windows.Forms.Form
	{
		public PageNumberFormatForm(NotificationService notificationService)
		{
			InitializeComponent();
			var serviceCollection = new Microsoft.Extensions.DependencyInjection.ServiceCollection();
			serviceCollection.AddWindowsFormsBlazorWebView();
			pageNumberFormatBlazorWebView.HostPage = "wwwroot\\customindex.html";
			pageNumberFormatBlazorWebView.Services = serviceCollection.BuildServiceProvider();
			Dictionary<string, object> parameters = new()
			{
				{ nameof(NotificationService), notificationService },
				{ nameof(PageNumberFormatForm), this }
			};
			pageNumberFormatBlazorWebView.RootComponents.Add<PageNumberFormat>("#app", parameters);


			pageNumberFormatBlazorWebView.WebView.KeyDown += BlazorWebView_KeyDown;
		}

		private void BlazorWebView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (Keyboard.IsKeyDown(Key.Escape))
			{
				Close();
			}
		}

		private void PageNumberFormatForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			pageNumberFormatBlazorWebView.WebView.KeyDown -= BlazorWebView_KeyDown;
		}
	}
}

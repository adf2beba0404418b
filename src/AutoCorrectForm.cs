/*
 * Hosts the auto-correct Blazor component in a WebView dialog that closes on Escape. The
 * constructor builds a separate service provider for the view and mounts the component on the host
 * page's #app element. It passes the NotificationService, the form itself and the initial Replace
 * text as parameters keyed by the component's parameter names. The KeyDown handler added here is
 * removed when the form closes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.Extensions.DependencyInjection;
using EvvoTia.Pages;
using EvvoTia.Services;

namespace EvvoTia
{
	public partial class AutoCorrectForm : System.Windows.Forms.Form
	{
		public AutoCorrectForm(NotificationService notificationService, string replace)
		{
			InitializeComponent();
			var serviceCollection = new Microsoft.Extensions.DependencyInjection.ServiceCollection();
			serviceCollection.AddWindowsFormsBlazorWebView();
			autoCorrectBlazorWebView.HostPage = "wwwroot\\index.html";
			autoCorrectBlazorWebView.Services = serviceCollection.BuildServiceProvider();
			Dictionary<string, object> parameters = new()
			{
				{ nameof(NotificationService), notificationService },
				{ nameof(AutoCorrectForm), this },
				{ nameof(AutoCorrect.Replace), replace }
			};
			autoCorrectBlazorWebView.RootComponents.Add<AutoCorrect>("#app", parameters);

			autoCorrectBlazorWebView.WebView.KeyDown += BlazorWebView_KeyDown;
		}

		private void BlazorWebView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				Close();
			}
		}

		private void AutoCorrectForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			autoCorrectBlazorWebView.WebView.KeyDown -= BlazorWebView_KeyDown;
		}
	}
}

/*
 * Hosts the find-and-replace Blazor component in a topmost WebView dialog that closes on Escape,
 * so the editor stays visible while searching. The constructor builds a separate service provider
 * for the view and mounts the component on the host page's #app element, passing the
 * NotificationService, the form itself and whether the replace fields show (Ctrl+H) or not
 * (Ctrl+F). The KeyDown handler added here is removed when the form closes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.Extensions.DependencyInjection;
using EvvoTia.Pages;
using EvvoTia.Services;

namespace EvvoTia
{
	public partial class FindAndReplaceForm : System.Windows.Forms.Form
	{
		public FindAndReplaceForm(NotificationService notificationService, bool showReplace)
		{
			InitializeComponent();
			var serviceCollection = new Microsoft.Extensions.DependencyInjection.ServiceCollection();
			serviceCollection.AddWindowsFormsBlazorWebView();
			findAndReplaceBlazorWebView.HostPage = "wwwroot\\index.html";
			findAndReplaceBlazorWebView.Services = serviceCollection.BuildServiceProvider();
			Dictionary<string, object> parameters = new()
			{
				{ nameof(NotificationService), notificationService },
				{ nameof(FindAndReplaceForm), this },
				{ nameof(FindAndReplace.ShowReplace), showReplace }
			};
			findAndReplaceBlazorWebView.RootComponents.Add<FindAndReplace>("#app", parameters);

			findAndReplaceBlazorWebView.WebView.KeyDown += BlazorWebView_KeyDown;
		}

		private void BlazorWebView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				Close();
			}
		}

		private void FindAndReplaceForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			findAndReplaceBlazorWebView.WebView.KeyDown -= BlazorWebView_KeyDown;
		}
	}
}

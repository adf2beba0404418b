/*
 * The login dialog shown before the main window. It hosts the Login component on the host page's
 * #app element, passing the form itself and the ApiService the session will use (keyed by the
 * component's parameter names). A successful login fills LoginModel through UpdateLoginModel and
 * sets DialogResult OK, which closes the dialog.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.Extensions.DependencyInjection;
using EvvoTia.Models;
using EvvoTia.Pages;
using EvvoTia.Services;
using EvvoTia.ViewModels;

namespace EvvoTia
{
	public partial class LoginForm : System.Windows.Forms.Form
	{
		public LoginForm(ApiService apiService)
		{
			InitializeComponent();
			var serviceCollection = new Microsoft.Extensions.DependencyInjection.ServiceCollection();
			serviceCollection.AddWindowsFormsBlazorWebView();
			loginBlazorWebView.HostPage = "wwwroot\\index.html";
			loginBlazorWebView.Services = serviceCollection.BuildServiceProvider();
			Dictionary<string, object> parameters = new()
			{
				{ nameof(LoginForm), this },
				{ nameof(ApiService), apiService }
			};
			loginBlazorWebView.RootComponents.Add<Login>("#app", parameters);
		}

		public LoginModel LoginModel { get; } = new LoginModel();

		public void UpdateLoginModel(TypistFullViewModel typist, EvlaLinEnvironment environment)
		{
			LoginModel.Typist = typist;
			LoginModel.Environment = environment;
		}
	}
}

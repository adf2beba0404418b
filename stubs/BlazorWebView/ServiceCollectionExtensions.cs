// Stands in for the AddWindowsFormsBlazorWebView extension of
// Microsoft.AspNetCore.Components.WebView.WindowsForms: the services a BlazorWebView's components need.
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Microsoft.Extensions.DependencyInjection
{
	public static class BlazorWebViewServiceCollectionExtensions
	{
		public static IServiceCollection AddWindowsFormsBlazorWebView(this IServiceCollection services)
		{
			services.AddBlazorWebView();
			return services;
		}
	}
}

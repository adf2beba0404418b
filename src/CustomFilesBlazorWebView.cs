/*
 * A BlazorWebView whose files come from the program's own wwwroot folder (beside the program) before
 * the view's usual sources, so a host page such as wwwroot\customindex.html finds the program's
 * scripts, styles and libraries wherever the page itself sits.
 */
using System;
using System.IO;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.Extensions.FileProviders;

namespace EvvoTia
{
	public class CustomFilesBlazorWebView : BlazorWebView
	{
		public override IFileProvider CreateFileProvider(string contentRootDir)
		{
			var wwwroot = Path.Combine(AppContext.BaseDirectory, "wwwroot");
			var baseProvider = base.CreateFileProvider(contentRootDir);
			if (!Directory.Exists(wwwroot) || Path.GetFullPath(wwwroot) == Path.GetFullPath(contentRootDir))
			{
				return baseProvider;
			}
			return new CompositeFileProvider(new PhysicalFileProvider(wwwroot), baseProvider);
		}
	}
}

// Stand-in part of Microsoft.AspNetCore.Components.WebView.WindowsForms: serves the static web
// assets the build lists in {app}.staticwebassets.runtime.json (the app's wwwroot, the scoped CSS
// bundle, _framework/blazor.webview.js and the _content/{library}/ files of Razor libraries).
using System.Text.Json;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.FileProviders.Physical;
using Microsoft.Extensions.Primitives;

namespace Microsoft.AspNetCore.Components.WebView.WindowsForms
{
	internal sealed class StaticWebAssetsFileProvider : IFileProvider
	{
		private readonly string[] _contentRoots;
		private readonly JsonElement _root;

		private StaticWebAssetsFileProvider(JsonElement manifest)
		{
			_contentRoots = manifest.GetProperty("ContentRoots").EnumerateArray().Select(r => r.GetString()!).ToArray();
			_root = manifest.GetProperty("Root");
		}

		// The manifest the build wrote beside the program, or null when there is none (a published app
		// has its assets in wwwroot already).
		public static StaticWebAssetsFileProvider? FromAppDirectory(string appDirectory)
		{
			var name = Path.GetFileNameWithoutExtension(Environment.ProcessPath ?? "");
			var path = Path.Combine(appDirectory, name + ".staticwebassets.runtime.json");
			if (!File.Exists(path))
			{
				path = Directory.GetFiles(appDirectory, "*.staticwebassets.runtime.json").FirstOrDefault() ?? "";
			}
			if (path == "")
			{
				return null;
			}
			using var document = JsonDocument.Parse(File.ReadAllText(path));
			return new StaticWebAssetsFileProvider(document.RootElement.Clone());
		}

		public IFileInfo GetFileInfo(string subpath)
		{
			var segments = subpath.Split('/', StringSplitOptions.RemoveEmptyEntries);
			var node = _root;
			string? patternFile = FromPatterns(node, segments);
			for (var i = 0; i < segments.Length; i++)
			{
				if (!node.TryGetProperty("Children", out var children) || children.ValueKind != JsonValueKind.Object
					|| !children.TryGetProperty(segments[i], out node))
				{
					return patternFile != null ? new PhysicalFileInfo(new FileInfo(patternFile)) : new NotFoundFileInfo(subpath);
				}
				patternFile = FromPatterns(node, segments[(i + 1)..]) ?? patternFile;
			}
			if (node.TryGetProperty("Asset", out var asset) && asset.ValueKind == JsonValueKind.Object)
			{
				var file = Path.Combine(_contentRoots[asset.GetProperty("ContentRootIndex").GetInt32()], asset.GetProperty("SubPath").GetString()!);
				return new PhysicalFileInfo(new FileInfo(file));
			}
			return patternFile != null ? new PhysicalFileInfo(new FileInfo(patternFile)) : new NotFoundFileInfo(subpath);
		}

		// A "**" pattern of a folder node serves any existing file under its content root.
		private string? FromPatterns(JsonElement node, string[] rest)
		{
			if (rest.Length == 0 || !node.TryGetProperty("Patterns", out var patterns) || patterns.ValueKind != JsonValueKind.Array)
			{
				return null;
			}
			foreach (var pattern in patterns.EnumerateArray())
			{
				var file = Path.Combine(_contentRoots[pattern.GetProperty("ContentRootIndex").GetInt32()], Path.Combine(rest));
				if (File.Exists(file))
				{
					return file;
				}
			}
			return null;
		}

		public IDirectoryContents GetDirectoryContents(string subpath) => NotFoundDirectoryContents.Singleton;

		public IChangeToken Watch(string filter) => NullChangeToken.Singleton;
	}
}

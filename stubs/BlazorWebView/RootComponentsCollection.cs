// Stands in for RootComponent and RootComponentsCollection of
// Microsoft.AspNetCore.Components.WebView.WindowsForms: the components a view mounts on its page.
using System.Collections.ObjectModel;

namespace Microsoft.AspNetCore.Components.WebView.WindowsForms
{
	public sealed class RootComponent
	{
		internal RootComponent(Type componentType, string selector, IDictionary<string, object?> parameters)
		{
			ComponentType = componentType;
			Selector = selector;
			Parameters = parameters;
		}

		public Type ComponentType { get; }

		public string Selector { get; }

		public IDictionary<string, object?> Parameters { get; }
	}

	public sealed class RootComponentsCollection : Collection<RootComponent>
	{
		private readonly BlazorWebView _owner;

		internal RootComponentsCollection(BlazorWebView owner)
		{
			_owner = owner;
		}

		public void Add<TComponent>(string selector, IDictionary<string, object?>? parameters = null) where TComponent : IComponent
		{
			var component = new RootComponent(typeof(TComponent), selector, parameters ?? new Dictionary<string, object?>());
			Add(component);
			// Only this Add reaches the owner; unlike the library's observable collection, a plain
			// Add or Insert never does.
			_owner.Add(component);
		}
	}
}

// Stand-in for the dispatcher of Microsoft.AspNetCore.Components.WebView.WindowsForms: runs the
// components' work on the UI thread of the control that hosts them, through Invoke/BeginInvoke.
using Microsoft.AspNetCore.Components;

namespace Microsoft.AspNetCore.Components.WebView.WindowsForms
{
	internal sealed class ControlDispatcher : Dispatcher
	{
		private readonly Control _control;

		public ControlDispatcher(Control control)
		{
			_control = control;
		}

		public override bool CheckAccess() => !_control.InvokeRequired;

		public override Task InvokeAsync(Action workItem) => InvokeAsync<bool>(new Func<Task<bool>>(() =>
		{
			workItem();
			return Task.FromResult(true);
		}));

		public override Task InvokeAsync(Func<Task> workItem) => InvokeAsync<bool>(new Func<Task<bool>>(async () =>
		{
			await workItem();
			return true;
		}));

		public override Task<TResult> InvokeAsync<TResult>(Func<TResult> workItem) => InvokeAsync<TResult>(new Func<Task<TResult>>(() => Task.FromResult(workItem())));

		public override Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> workItem)
		{
			if (CheckAccess())
			{
				try
				{
					return workItem();
				}
				catch (Exception ex)
				{
					return Task.FromException<TResult>(ex);
				}
			}
			var done = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
			_control.BeginInvoke(new Action(async () =>
			{
				try
				{
					done.SetResult(await workItem());
				}
				catch (Exception ex)
				{
					done.SetException(ex);
				}
			}));
			return done.Task;
		}
	}
}

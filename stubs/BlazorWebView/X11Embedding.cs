// Stand-in part of Microsoft.AspNetCore.Components.WebView.WindowsForms: puts the browser's page
// inside the control, as WebView2 does. Under Mono's WinForms a control's Handle is an X11 window;
// the browser window (found by its title) is reparented into it and sized with it. Used from the
// UI thread only, on a display connection of its own.
using System.Runtime.InteropServices;

namespace Microsoft.AspNetCore.Components.WebView.WindowsForms
{
	internal static class X11Embedding
	{
		private const string Lib = "libX11.so.6";
		private static IntPtr _display;

		[DllImport(Lib)] private static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport(Lib)] private static extern IntPtr XDefaultRootWindow(IntPtr display);
		[DllImport(Lib)] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
		[DllImport(Lib)] private static extern int XGetWindowProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr offset, IntPtr length, bool delete, IntPtr type,
			out IntPtr actualType, out int actualFormat, out IntPtr count, out IntPtr bytesAfter, out IntPtr data);
		[DllImport(Lib)] private static extern int XFree(IntPtr data);
		[DllImport(Lib)] private static extern int XReparentWindow(IntPtr display, IntPtr window, IntPtr parent, int x, int y);
		[DllImport(Lib)] private static extern int XMoveResizeWindow(IntPtr display, IntPtr window, int x, int y, uint width, uint height);
		[DllImport(Lib)] private static extern int XWithdrawWindow(IntPtr display, IntPtr window, int screen);
		[DllImport(Lib)] private static extern int XDefaultScreen(IntPtr display);
		[DllImport(Lib)] private static extern int XMapWindow(IntPtr display, IntPtr window);
		[DllImport(Lib)] private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
		[DllImport(Lib)] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, long[] xevent);
		[DllImport(Lib)] private static extern int XSync(IntPtr display, bool discard);

		private static bool Open()
		{
			if (_display == IntPtr.Zero && OperatingSystem.IsLinux() && Environment.GetEnvironmentVariable("DISPLAY") is { Length: > 0 })
			{
				_display = XOpenDisplay(IntPtr.Zero);
			}
			return _display != IntPtr.Zero;
		}

		// The browser's window whose title is the given one, or zero: a top-level window, or the client
		// window that a window manager has put in a frame of its own (listed in _NET_CLIENT_LIST).
		public static IntPtr FindWindow(string title)
		{
			if (!Open())
			{
				return IntPtr.Zero;
			}
			var root = XDefaultRootWindow(_display);
			var windows = new List<IntPtr>();
			if (XQueryTree(_display, root, out _, out _, out var children, out var count) != 0 && children != IntPtr.Zero)
			{
				for (var i = 0; i < count; i++)
				{
					windows.Add(Marshal.ReadIntPtr(children, i * IntPtr.Size));
				}
				XFree(children);
			}
			if (XGetWindowProperty(_display, root, XInternAtom(_display, "_NET_CLIENT_LIST", false), 0, 4096, false, IntPtr.Zero, out _, out _, out var clients, out _, out var list) == 0 && list != IntPtr.Zero)
			{
				for (var i = 0; i < (int)clients; i++)
				{
					windows.Add(Marshal.ReadIntPtr(list, i * IntPtr.Size));
				}
				XFree(list);
			}
			var netWmName = XInternAtom(_display, "_NET_WM_NAME", false);
			foreach (var window in windows)
			{
				if (XGetWindowProperty(_display, window, netWmName, 0, 1024, false, IntPtr.Zero, out _, out _, out var length, out _, out var name) == 0 && name != IntPtr.Zero)
				{
					var found = Marshal.PtrToStringUTF8(name, (int)length) == title;
					XFree(name);
					if (found)
					{
						return window;
					}
				}
			}
			return IntPtr.Zero;
		}

		// Puts the window inside the parent; false while a window manager still frames it: the window is
		// withdrawn first (the manager then gives it back to the root and drops its frame).
		public static bool Embed(IntPtr window, IntPtr parent, int width, int height)
		{
			var root = XDefaultRootWindow(_display);
			if (XQueryTree(_display, window, out _, out var frame, out var children, out _) == 0)
			{
				return false;
			}
			if (children != IntPtr.Zero)
			{
				XFree(children);
			}
			if (frame != root)
			{
				XWithdrawWindow(_display, window, XDefaultScreen(_display));
				XSync(_display, false);
				return false;
			}
			XReparentWindow(_display, window, parent, 0, 0);
			XMapWindow(_display, window);
			// Inside the program's window the browser has only the pointer's focus, which the pointer grab
			// of an opening <select> list takes away, closing the list at once: it is told that its window
			// has the input focus (a FocusIn event, mode NotifyNormal, detail NotifyNonlinear). The keys
			// still go where the X server sends them.
			SendEvent(window, 9, 1 << 21, 3L << 32);
			Resize(window, width, height);
			return true;
		}

		public static void Resize(IntPtr window, int width, int height)
		{
			XMoveResizeWindow(_display, window, 0, 0, (uint)Math.Max(1, width), (uint)Math.Max(1, height));
			XSync(_display, false);
		}

		// Gives the window back to the root (so that destroying the control leaves it whole) and asks
		// the browser to close it (WM_DELETE_WINDOW, as a window manager would).
		public static void Close(IntPtr window)
		{
			XReparentWindow(_display, window, XDefaultRootWindow(_display), 0, 0);
			var protocols = XInternAtom(_display, "WM_PROTOCOLS", false);
			var deleteWindow = XInternAtom(_display, "WM_DELETE_WINDOW", false);
			// XClientMessageEvent: message_type, format, data.l[0].
			SendEvent(window, 33, 0, (long)protocols, 32, (long)deleteWindow);
			XSync(_display, false);
		}

		// Sends the window an XEvent (on LP64: type, serial, send_event, display, window, then the
		// event's own fields, packed into longs).
		private static void SendEvent(IntPtr window, long type, long mask, params long[] fields)
		{
			var xevent = new long[24];
			xevent[0] = type;
			xevent[2] = 1;
			xevent[3] = (long)_display;
			xevent[4] = (long)window;
			fields.CopyTo(xevent, 5);
			XSendEvent(_display, window, false, (IntPtr)mask, xevent);
		}
	}
}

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

		// The top-level window whose title is the given one, or zero.
		public static IntPtr FindTopLevel(string title)
		{
			if (!Open())
			{
				return IntPtr.Zero;
			}
			var found = IntPtr.Zero;
			var netWmName = XInternAtom(_display, "_NET_WM_NAME", false);
			if (XQueryTree(_display, XDefaultRootWindow(_display), out _, out _, out var children, out var count) != 0)
			{
				for (var i = 0; i < count && found == IntPtr.Zero; i++)
				{
					var window = Marshal.ReadIntPtr(children, i * IntPtr.Size);
					if (XGetWindowProperty(_display, window, netWmName, 0, 1024, false, IntPtr.Zero, out _, out _, out var length, out _, out var name) == 0 && name != IntPtr.Zero)
					{
						if (Marshal.PtrToStringUTF8(name, (int)length) == title)
						{
							found = window;
						}
						XFree(name);
					}
				}
				if (children != IntPtr.Zero)
				{
					XFree(children);
				}
			}
			return found;
		}

		public static void Embed(IntPtr window, IntPtr parent, int width, int height)
		{
			XReparentWindow(_display, window, parent, 0, 0);
			XMapWindow(_display, window);
			Resize(window, width, height);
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
			// XClientMessageEvent on LP64: type, serial, send_event, display, window, message_type, format, data.l[5].
			var xevent = new long[24];
			xevent[0] = 33;
			xevent[2] = 1;
			xevent[3] = (long)_display;
			xevent[4] = (long)window;
			xevent[5] = (long)protocols;
			xevent[6] = 32;
			xevent[7] = (long)deleteWindow;
			XSendEvent(_display, window, false, IntPtr.Zero, xevent);
			XSync(_display, false);
		}
	}
}

/*
 * Runs the editor as one instance per machine and reports unhandled exceptions to Application
 * Insights. A named mutex held for the whole of Application.Run blocks a second launch, and the
 * UI-thread and app-domain exception handlers are registered before the main form is created.
 */
using EvvoTia.Services;

namespace EvvoTia
{
	static class Program
	{
		static string _appGuid = "A8941608-5980-4CD3-B0FA-EEFA11D66EF6";

		[STAThread]
		static void Main()
		{
			using (var mutex = new System.Threading.Mutex(false, "Global\\" + _appGuid))
			{
				// WaitOne(0) tests the mutex without waiting, and the Global prefix shares the
				// name across user sessions; the using block keeps the mutex until the main form
				// exits.
				if (!mutex.WaitOne(0, false))
				{
					MessageBox.Show("Instance already running");
					return;
				}
				// To customize application configuration such as set high DPI settings or default font,
				// see https://aka.ms/applicationconfiguration.
				ApplicationConfiguration.Initialize();
				Application.ThreadException += Application_ThreadException;
				Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
				
				AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
				Application.Run(new MainForm());
			}
		}

		private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			ApplicationInsightsService.TrackException("", e.Exception);
		}

		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Exception ex = (Exception)e.ExceptionObject;
			ApplicationInsightsService.TrackException("", ex);
		}

	}
}

/*
 * Reports exceptions to Azure Application Insights through one static TelemetryClient.
 * TrackException builds the client on first use and tags each report with an email property and an
 * optional job identifier. It then flushes right away instead of waiting for the buffer.
 */
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvvoTia.Services
{
    public class ApplicationInsightsService
    {
        private static TelemetryClient _telemetryClient;
        public static void InitializeTelemetryClient()
        {
            _telemetryClient = new TelemetryClient(new TelemetryConfiguration()
            {
                ConnectionString = "InstrumentationKey=00000000-0000-0000-0000-000000000000;EndpointSuffix=applicationinsights.us;IngestionEndpoint=https://usgovtexas-0.in.applicationinsights.azure.us/;LiveEndpoint=https://usgovtexas.livediagnostics.monitor.azure.us/;AADAudience=https://monitor.azure.us/"
            });

            // A new GUID for each initialization groups every exception from this run under one
            // session.
            _telemetryClient.Context.Session.Id = Guid.NewGuid().ToString();
            _telemetryClient.Context.Device.OperatingSystem = Environment.OSVersion.ToString();
            // On Windows, reads the machine's product name from the BIOS registry key; elsewhere,
            // or when the key or value is missing, Model is null.
            _telemetryClient.Context.Device.Model = !OperatingSystem.IsWindows() ? null : Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\BIOS")?.GetValue("SystemProductName")?.ToString();
            _telemetryClient.Context.Component.Version = Application.ProductVersion;
        }

        public static void TrackException(string email, Exception ex, string? jobIdentifier = null)
        {
            if (_telemetryClient == null)
            {
                InitializeTelemetryClient();
            }

            var properties = new Dictionary<string, string>
            {
                { "email", email }
            };

            if (jobIdentifier != null)
            {
                properties.Add("job identifier", jobIdentifier);
            }

            _telemetryClient.TrackException(ex, properties);
            _telemetryClient.Flush();
        }
    }
}

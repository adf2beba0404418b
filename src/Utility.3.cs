using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using EvvoTia.Extensions;
using EvvoTia.Models;
using EvvoTia.Repositories;
using EvvoTia.Services;
using EvvoTia.Services.Gateway._365Scripts;
using EvvoTia.Services.SyncJobsToSQLiteService;
using EvvoTia.Services.WIP;
using EvvoTia.UserControls;
using EvvoTia.ViewModels;
using EvvoTia.WIP;
using static System.Net.Mime.MediaTypeNames;

namespace EvvoTia
{
    public partial class Utility
    {
        public static string ToUpperFirstLetter(string source)
        {
            if (string.IsNullOrEmpty(source))
                return string.Empty;

            // convert to char array of the string
            var letters = source.ToCharArray();
            // upper case the first char
            letters[0] = char.ToUpper(letters[0]);
            // return the array made of the new char array
            return new string(letters);
        }

        public static int GetWordCount(string text)
        {
            return text
                .Split(new[]
                {
                    ' ', '.', '!', '?', '\t', '\r', '\n'
                }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Where(x => x != "–")
                .Count();
        }

        public static async Task PlayNotification(NotificationType notificationType)
        {
            try
            {
                if (_mediaPlayer == null)
                    _mediaPlayer = new MediaPlayer();

                var meta = new UserMetadataRepository().Get();
                double volume = 0.5; //50% by default

                if (meta != null)
                {
                    if (meta.NotificationVolumePercent.HasValue)
                        volume = (double)meta.NotificationVolumePercent.Value / 100;
                }

                string? fileName = null;
                UnmanagedMemoryStream? resourceStream = null;

                switch (notificationType)
                {
                    case NotificationType.HelpTicket:
                        fileName = Path.Combine(Path.GetTempPath(), "HelpTicket.wav");
                        resourceStream = Properties.Resources.HelpTicket;
                        break;
                    case NotificationType.Image:
                        fileName = Path.Combine(Path.GetTempPath(), "Image.wav");
                        resourceStream = Properties.Resources.ImageNotification;
                        break;
                    case NotificationType.JobInstructions:
                        fileName = Path.Combine(Path.GetTempPath(), "JobInstructions.wav");
                        resourceStream = Properties.Resources.JobInstructionsPrompt;
                        break;
                    case NotificationType.NewJob:
                        fileName = Path.Combine(Path.GetTempPath(), "NewJob.wav");
                        resourceStream = Properties.Resources.NewJob;
                        break;
                    case NotificationType.NoJob:
                        fileName = Path.Combine(Path.GetTempPath(), "NoJob.wav");
                        resourceStream = Properties.Resources.NoJob;
                        break;
                }

                if (fileName != null)
                {
                    var filePath = Path.Combine(Path.GetTempPath(), fileName);

                    if (!File.Exists(filePath))
                    {
                        //The WAV was not previously saved to the Temp folder.
                        //Save it to the temp folder.

                        using (UnmanagedMemoryStream ums = resourceStream!)
                        using (FileStream fileStream = File.Create(filePath))
                        {
                            //Save it
                            ums.CopyTo(fileStream);
                        }
                    }

                    _mediaPlayer.Close();
                    _mediaPlayer.Open(new Uri(filePath));
                    _mediaPlayer.Volume = volume;


                    _mediaPlayer.Play();
                }
            }
            catch (Exception)
            {

                //Nothing to do

            }


        }

    }
}

using Microsoft.Extensions.FileProviders;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using TimeZoneConverter;
using Timer = System.Timers.Timer;
namespace EvvoTia
{
    public partial class Utility
    {
        static System.Windows.Media.MediaPlayer _mediaPlayer;
        public static string GetDatabaseFilePath()
        {
            string databaseFileName = "EvlaLin.db";
            string localAppDataFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "EvlaLin", "EvvoTia");

            try
            {
                Directory.CreateDirectory(localAppDataFolder); // Ensure the directory exists.
                return Path.Combine(localAppDataFolder, databaseFileName); // Local folder path
            }
            catch (Exception ex)
            {
            }
            return "";
        }
        public static bool JobRequiredProofing(List<ViewModels.TypistJobRecordFullViewModel> typistJobRecords, Services.NotificationService notificationService)
        {
            if (notificationService.MainForm.Job.JobTypeId == 2 || notificationService.MainForm.Job.JobTypeId == 4 ||
                notificationService.MainForm.Job.JobTypeId == 7)
            {
                return false;
            }

            var lastDetail = typistJobRecords.OrderByDescending(x => x.CreatedDateTime).FirstOrDefault();
            if (notificationService.MainForm.Job.IsPartialJob && notificationService.MainForm.Typist.CanProof && lastDetail != null &&
                !lastDetail.TypistCanProof && lastDetail.ProofCounter >= lastDetail.ProofingFrequency)
            {
                return true;
            }
            else if (notificationService.MainForm.Job.JobStatus == JobStatus.AssignedToProofreader && lastDetail != null &&
                     !lastDetail.TypistCanProof)
            {
                return true;
            }
            else if (notificationService.MainForm.Job.JobTypeId == 5 && notificationService.MainForm.Job.IsPartialJob)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        public static bool ShowRatingTab(Services.NotificationService notificationService)
        {
            if (notificationService.MainForm.Job.JobTypeId == 2 || notificationService.MainForm.Job.JobTypeId == 4 ||
                notificationService.MainForm.Job.JobTypeId == 7)
            {
                return false;
            }

            if ((notificationService.MainForm.Job.IsPartialJob && notificationService.MainForm.Typist.CanProof) ||
                notificationService.MainForm.Job.JobStatus == JobStatus.AssignedToProofreader)

            {
                return true;
            }

            return false;
        }

        public static async Task PlayNotification(NotificationType notificationType)
        {
            try
            {
                switch (notificationType)
                {
                    case NotificationType.Assignment:
                        _mediaPlayer = new System.Windows.Media.MediaPlayer();
                        _mediaPlayer.Open(new Uri(@"Resources//Assignment.wav", UriKind.Relative));
                        var duration = _mediaPlayer.NaturalDuration.TimeSpan;
                        _mediaPlayer.Play();
                        System.Timers.Timer timer = new System.Timers.Timer(duration.TotalMilliseconds);
                        timer.Elapsed += (e, a) =>
                        {
                            timer.Stop();
                            CloseMediaPlayer();
                        };
                        timer.Start();
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
            }
        }

        public static void CloseMediaPlayer()
        {
            try
            {
                if (_mediaPlayer == null)
                {
                    return;
                }
                _mediaPlayer.Close();
            }
            catch (Exception ex)
            {
            }
        }
    }
}

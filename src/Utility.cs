/*
 * Locates the local database file, decides from the current job and typist whether proofing is
 * required or the rating tab should show, counts words, capitalises a first letter and plays
 * notification sounds. Sound playback copies an embedded WAV resource to the temp folder once and
 * then plays it through one shared MediaPlayer held in a static field, which CloseMediaPlayer
 * reaches as well. The two job checks read the job and typist from the notification service's main
 * form and begin with the same exclusion of job types 2, 4 and 7. Two further methods return fixed
 * in-code lists: default auto-correct pairs, and feedback texts keyed by identifier and, for some,
 * a training job number.
 */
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
using System.Security.Cryptography.X509Certificates;
using System.Windows.Media;
using System.Windows.Threading;
using EvvoTia.Models;
using EvvoTia.Repositories;
using EvvoTia.Services;
using EvvoTia.ViewModels;
using static System.Net.Mime.MediaTypeNames;
using Microsoft.AspNetCore.Components;
namespace EvvoTia
{
    public partial class Utility
    {
        /// <summary>
        /// Shared by PlayNotification and CloseMediaPlayer. It stays null until the first sound is
        /// played, is then created once and reused for every later sound, and nothing in this class
        /// sets it back to null. CloseMediaPlayer therefore only closes the opened media and leaves
        /// the instance in place for the next notification.
        /// </summary>
        static System.Windows.Media.MediaPlayer _mediaPlayer;
        /// <summary>
        /// Builds the full path of the local database file under the per-user local application
        /// data folder, inside two nested subfolders. The subfolders are created first, so a
        /// database opened at the returned path always has an existing folder to live in, even on a
        /// fresh installation.
        /// </summary>
        public static string GetDatabaseFilePath()
        {
            // A fixed file name, so every call for the same user account returns the same path and
            // all callers open the same database.
            string databaseFileName = "EvlaLin.db";
            // The path is the local application data folder, then the two subfolders named here,
            // in that order. The file name is appended only after the folders exist.
            string localAppDataFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "EvlaLin", "EvvoTia");

            try
            {
                // CreateDirectory does nothing when the folder already exists and creates any
                // missing parent folders too, so calling this method repeatedly has no extra
                // effect after the first time.
                Directory.CreateDirectory(localAppDataFolder); // Ensure the directory exists.
                return Path.Combine(localAppDataFolder, databaseFileName); // Local folder path
            }
            catch (Exception ex)
            {
            }
            // Reached only when creating the folders throws, for example on an access or I/O
            // error. The exception is discarded, so the caller receives this value rather than an
            // exception and has no way to learn why the path could not be built.
            return "";
        }
        /// <summary>
        /// Decides whether the current job must go through proofing, using the job and typist from
        /// notificationService.MainForm plus the newest of the typist job records. The checks run
        /// in a fixed order and the first match decides: excluded job types, then a partial job
        /// whose proofing counter has reached its frequency, then a job already assigned to a
        /// proofreader, then a partial job of type 5.
        /// </summary>
        public static bool JobRequiredProofing(List<ViewModels.TypistJobRecordFullViewModel> typistJobRecords, Services.NotificationService notificationService)
        {
            // Job types 2, 4 and 7 never need proofing, whatever the other fields hold.
            // ShowRatingTab opens with the same three-way check, so a job excluded here is also
            // never shown the rating tab.
            if (notificationService.MainForm.Job.JobTypeId == 2 || notificationService.MainForm.Job.JobTypeId == 4 ||
                notificationService.MainForm.Job.JobTypeId == 7)
            {
                return false;
            }

            // Takes the most recent record by CreatedDateTime. The list must not be null, since
            // OrderByDescending throws on a null source. An empty list gives null here, which
            // rules out the next two branches and leaves only the job-type-5 check able to return
            // true. The ordering is stable, so of two records with the same time the one earlier
            // in the list is chosen.
            var lastDetail = typistJobRecords.OrderByDescending(x => x.CreatedDateTime).FirstOrDefault();
            // On a partial job, proofing is due when the typist may proof, the latest record says
            // the typist cannot proof on it, and its counter has reached the frequency. Example:
            // ProofCounter 3 with ProofingFrequency 3 gives 3 >= 3, so true; a counter of 2 gives
            // false and falls through to the later checks.
            if (notificationService.MainForm.Job.IsPartialJob && notificationService.MainForm.Typist.CanProof && lastDetail != null &&
                !lastDetail.TypistCanProof && lastDetail.ProofCounter >= lastDetail.ProofingFrequency)
            {
                return true;
            }
            else if (notificationService.MainForm.Job.JobStatus == JobStatus.AssignedToProofreader && lastDetail != null &&
                     !lastDetail.TypistCanProof)
            {
                // A job already sitting with a proofreader needs proofing unless the latest record
                // allows the typist to proof it. With no records at all this branch cannot match,
                // because lastDetail is null.
                return true;
            }
            else if (notificationService.MainForm.Job.JobTypeId == 5 && notificationService.MainForm.Job.IsPartialJob)
            {
                // Partial jobs of type 5 need proofing whatever the records say, even when the
                // record list is empty or the typist may not proof.
                return true;
            }
            else
            {
                // Everything else skips proofing, including non-partial jobs that are not assigned
                // to a proofreader and partial jobs whose counter is still below the frequency.
                return false;
            }

        }

        /// <summary>
        /// Decides whether the rating tab is shown, from the same job and typist fields as
        /// JobRequiredProofing but without reading any typist job record. After the shared
        /// exclusion of types 2, 4 and 7, the tab shows for partial jobs whose typist can proof and
        /// for jobs assigned to a proofreader.
        /// </summary>
        public static bool ShowRatingTab(Services.NotificationService notificationService)
        {
            if (notificationService.MainForm.Job.JobTypeId == 2 || notificationService.MainForm.Job.JobTypeId == 4 ||
                notificationService.MainForm.Job.JobTypeId == 7)
            {
                return false;
            }

            // Unlike JobRequiredProofing, neither the proofing counter nor the record's
            // TypistCanProof matters here, and type 5 has no special case. Example: a partial
            // type-5 job whose typist cannot proof needs proofing there, yet this check returns
            // false, so the two methods can disagree for it.
            if ((notificationService.MainForm.Job.IsPartialJob && notificationService.MainForm.Typist.CanProof) ||
                notificationService.MainForm.Job.JobStatus == JobStatus.AssignedToProofreader)

            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stops whatever the shared player has open. If no notification has been played yet, the
        /// player was never created and the method returns without doing anything. Any exception is
        /// swallowed, so callers never have to guard this call.
        /// </summary>
        public static void CloseMediaPlayer()
        {
            try
            {
                Close();
                void Close()
                {
                // The field is only created by PlayNotification, so before the first sound it is
                // still null and there is nothing to close.
                if (_mediaPlayer == null)
                {
                    return;
                }
                // Close releases the opened media but keeps the MediaPlayer object itself, so the
                // next PlayNotification reuses it and opens a new file into it.
                _mediaPlayer.Close();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Capitalises only the first character and leaves the rest as it is: "hello World" becomes
        /// "Hello World". A first character that is not a letter, such as a digit or a space, stays
        /// unchanged, so " hello" is returned as " hello". char.ToUpper uses the current culture,
        /// so results for some letters depend on the machine's culture settings.
        /// </summary>
        public static string ToUpperFirstLetter(string source)
        {
            // Null and empty input both give an empty string, so a caller never gets null back,
            // and the index into the first character below always exists.
            if (string.IsNullOrEmpty(source))
                return string.Empty;

            // convert to char array of the string
            var letters = source.ToCharArray();
            // upper case the first char
            letters[0] = char.ToUpper(letters[0]);
            // return the array made of the new char array
            return new string(letters);
        }

        /// <summary>
        /// Counts words by splitting on spaces, tabs, line breaks, full stops, exclamation marks
        /// and question marks, dropping empty pieces, and leaving out standalone dashes. Example:
        /// "Hi – there. Bye!" splits into "Hi", "–", "there", "Bye" once empties are removed, and
        /// dropping the dash gives 3.
        /// </summary>
        public static int GetWordCount(string text)
        {
            // Commas, colons, semicolons and hyphens are not separators, so "well-known" and "a,b"
            // each count as one word. The text must not be null, because Split is called on it
            // directly. Runs of separators such as ". " or "\r\n" produce empty pieces, which
            // RemoveEmptyEntries discards.
            return text
                .Split(new[]
                {
                    ' ', '.', '!', '?', '\t', '\r', '\n'
                }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Where(x => x != "–")
                .Count();
        }

        /// <summary>
        /// Plays the sound for a notification type at the user's stored volume. Each sound is an
        /// embedded resource that is copied once to a WAV file in the temp folder, since
        /// MediaPlayer.Open takes only a Uri and no stream. Later calls find the file and skip the
        /// copy. Any failure, from loading the player to writing or opening the file, is swallowed,
        /// so a sound that cannot play is silent.
        /// </summary>
        public static async Task PlayNotification(NotificationType notificationType)
        {
            try
            {
                // WPF is compiled against, not always present: the local function keeps its loading inside the try.
                Play();
                void Play()
                {
                // Created on first use and then kept in the shared field, so every notification
                // and CloseMediaPlayer work on the same instance. WPF media objects belong to the
                // thread that created them, so a later call from a different thread throws and
                // ends in the catch below.
                if (_mediaPlayer == null)
                    _mediaPlayer = new MediaPlayer();

                // The user metadata is fetched on each call rather than held in this class, and it
                // is read before any sound is chosen.
                var meta = new UserMetadataRepository().Get();
                // MediaPlayer.Volume runs from 0 to 1, and this is the value used when there is no
                // metadata record or the record has no volume set.
                double volume = 0.5; //50% by default

                if (meta != null)
                {
                    // The stored percentage is scaled down to the 0 to 1 range: 80 becomes 0.8.
                    // The cast to double comes before the division; integer division 80 / 100
                    // would give 0 and mute the sound.
                    if (meta.NotificationVolumePercent.HasValue)
                        volume = (double)meta.NotificationVolumePercent.Value / 100;
                }

                // Each case of the switch below sets this and resourceStream together, so whenever
                // fileName is non-null the stream is too, which the null-forgiving operator in the
                // copy relies on.
                string? fileName = null;
                UnmanagedMemoryStream? resourceStream = null;

                // A notification type without a case leaves fileName null, so nothing is played
                // and the player keeps whatever it already had open.
                switch (notificationType)
                {
                    case NotificationType.HelpTicket:
                        // Each type maps to a fixed file name in the temp folder, which outlives
                        // the app and is shared across runs, and to the embedded resource that
                        // fills it on first use.
                        fileName = Path.Combine(Path.GetTempPath(), "HelpTicket.wav");
                        resourceStream = Properties.Resources.HelpTicket;
                        break;
                    case NotificationType.Image:
                        // The temp file name and the resource name differ for this type; the file
                        // name only has to be distinct per sound, since two types sharing a name
                        // would both play whichever resource was written first.
                        fileName = Path.Combine(Path.GetTempPath(), "Image.wav");
                        resourceStream = Properties.Resources.ImageNotification;
                        break;
                    case NotificationType.JobInstructions:
                        // As with Image, the file is named after the notification type while its
                        // content comes from the resource with the Prompt suffix.
                        fileName = Path.Combine(Path.GetTempPath(), "JobInstructions.wav");
                        resourceStream = Properties.Resources.JobInstructionsPrompt;
                        break;
                    case NotificationType.NewJob:
                        // The new-job sound follows the same pattern: a temp file named after the
                        // type, filled from the resource of the same name.
                        fileName = Path.Combine(Path.GetTempPath(), "NewJob.wav");
                        resourceStream = Properties.Resources.NewJob;
                        break;
                    case NotificationType.NoJob:
                        // Last of the mapped types; any other NotificationType value falls through
                        // with both variables still null.
                        fileName = Path.Combine(Path.GetTempPath(), "NoJob.wav");
                        resourceStream = Properties.Resources.NoJob;
                        break;
                }

                if (fileName != null)
                {
                    // fileName already holds a full temp path, and Path.Combine returns its second
                    // argument unchanged when that argument is rooted, so filePath ends up equal
                    // to fileName.
                    var filePath = Path.Combine(Path.GetTempPath(), fileName);

                    // The check is by name only. A file already at that path, from an earlier run
                    // or from anything else, is played as it is, and the resource is not read
                    // again.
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

                    // Closing first stops any sound still playing, so a new notification replaces
                    // the previous one instead of overlapping it; the single player plays one file
                    // at a time.
                    _mediaPlayer.Close();
                    // The absolute temp path is turned into a file URI, which is the form
                    // MediaPlayer.Open accepts.
                    _mediaPlayer.Open(new Uri(filePath));
                    // The volume is applied to each new sound, so a change to the stored
                    // percentage affects the next notification played.
                    _mediaPlayer.Volume = volume;


                    // Play starts playback and returns at once; the sound keeps playing after this
                    // method has returned, until it ends or CloseMediaPlayer or the next
                    // notification closes it.
                    _mediaPlayer.Play();
                }
                }
            }
            catch (Exception)
            {

                //Nothing to do

            }


        }

        // The auto corrects every typist has; entries of the typist's own list take precedence.
        public static List<AutoCorrectModel> GetDefaultAutoCorrects()
        {
            // Pairs of typed text and replacement. A replacement may be longer than one word or
            // carry an apostrophe, as with "alot" and "dont", and the last pair capitalises the
            // lone pronoun i.
            var pairs = new[]
            {
                ("teh", "the"), ("hte", "the"), ("adn", "and"), ("nad", "and"), ("taht", "that"), ("thier", "their"),
                ("recieve", "receive"), ("recieved", "received"), ("beleive", "believe"), ("occured", "occurred"),
                ("seperate", "separate"), ("definately", "definitely"), ("accomodate", "accommodate"), ("untill", "until"),
                ("wich", "which"), ("becuase", "because"), ("alot", "a lot"), ("dont", "don't"), ("doesnt", "doesn't"),
                ("cant", "can't"), ("wont", "won't"), ("isnt", "isn't"), ("didnt", "didn't"), ("i", "I")
            };
            // Builds new AutoCorrectModel objects on each call, with What holding the text to find
            // and With its replacement. A caller can add, remove or edit entries without affecting
            // the list returned by a later call.
            return pairs.Select(x => new AutoCorrectModel { What = x.Item1, With = x.Item2 }).ToList();
        }

        /// <summary>
        /// Returns the fixed feedback texts for training jobs. Each entry has a short Identifier
        /// and a Comment, and some also set a TrainingJobNumber. A new list is built on every call,
        /// in source order; nothing here sorts the entries or checks identifiers for duplicates.
        /// </summary>
        public static List<TrainingJobCommentModel> GetTrainingJobComments()
        {
            // Entries that set no TrainingJobNumber keep the model's default for that property.
            List<TrainingJobCommentModel> comments = new List<TrainingJobCommentModel>();

            // The job number of an entry comes only from the TrainingJobNumber property, never
            // from its identifier. This entry and a few others, such as tj2930, tj315 and tj5498,
            // have a digit after the tj prefix but set no number.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj1099", Comment = "A 1099 is a tax form for self-employment earnings." });
            // The entries keyed to training job 10 start here. Their texts cover letter layout,
            // dates, numbered paragraphs, fonts and templates, and most refer the reader to a
            // named OLH section.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10addressee", Comment = "Please type the name as dictated:  Ms. Margaret Cleighton.  Client's dictation overrides word list entry, so you should add the dictated Ms. and not include the C. (use spelling from word list, but type what is dictated).   See OLH Word Lists.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10addresseemissing", Comment = "Client dictated the addressee name.  Type that name as dictated and position per our default.  See OLH Correspondence (Letters and Memos).", TrainingJobNumber = 10 });
            // Several job 10 texts come as near-pairs with different identifiers, such as the date
            // entries here and further down; each is a separate entry, so a wording change must be
            // made in every copy that should change.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10auto", Comment = "Per OLH Numbered Paragraphs, do not use automatic numbering unless the client requests it.  The number must be typed at the left margin (don't allow automatic formatting to fill it in).", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10c", Comment = "Client did not dictate the middle initial.  Type only what is dictated, as verbal dictation overrides word list entry (use spelling from word lists, but type what is dictated).  See OLH Word Lists.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10cc", Comment = "This is an instruction you can follow.  Please type the cc section in accordance to our default policy and remove the instruction to staff.   See OLH Correspondence (Letters and Memos).", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10chrono", Comment = "Client's request to put entries in chronological order is outside of our scope of service, so it must be typed as an instruction to staff. Table entries should be typed in the order dictated.  See OLH Scope of Service.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10commproof", Comment = "Please make a list of client's verbal spellings as well as your name spellings throughout the job in Comments to Proof.  See OLH Comments to Proof.", TrainingJobNumber = 10 });
            // tj10date and tj10datemissing say almost the same thing, but the second drops the OLH
            // prefix from its section reference; the texts are independent strings.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10date", Comment = "Replace sample text with the current date (the word Date is here to show you where to position the date).  The current date should always be typed on letters, unless client asks for something different.  See OLH Dates and OLH Template Policies.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10dateline", Comment = "Our default is two blank lines under the date.  See OLH Correspondence (Letters and Memos).", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10datemissing", Comment = "Replace sample text with current date (the word Date is included on template to show you where to position the date).  The current date should be typed on letters unless client asks for something different.  See Correspondence (Letters and Memos).", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10dates", Comment = "Dates should be typed as dictated.  Do not change date format.  See OLH Dates and Numbers.  CORRECT THROUGHOUT JOB AS NEEDED.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10extra", Comment = "Per OLH, don't add extra spacing between double-spaced paragraphs.  See OLH Legal Pleadings.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10extrawhen", Comment = "When using double spacing, don't add extra spacing between paragraphs.  See OLH Legal Pleadings.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10font", Comment = "The body of this document was typed in the wrong font.  The client template is formatted in Times New Roman, so the document should be typed in TNR instead of Arial.  Client template font overrides client's default font.  See OLH How to Use Templates.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10full", Comment = "Client did not request full justification for this job (instructions ask for full block, which is unrelated to the justification).  Our default of left justification must always be used unless client requests otherwise.  See OLH Paragraph Formats.", TrainingJobNumber = 10 });
            // tj10hang and tj10sethang below differ only by the opening instruction in the second;
            // both end with the same reminder to correct all three paragraphs.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10hang", Comment = "In a block-style numbered paragraph, the number should be typed at the left margin, followed by a tab, and then a hanging indent should be set at 0.5\".  See OLH Numbered Paragraphs. CORRECT FORMATTING OF ALL THREE PARAGRAPHS.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10hangshort", Comment = "Set a hanging indent here.  All block style numbered paragraphs should be set with a hanging indent, even if they're too short to wrap.  The correct Word setting should always be used, to ensure the client will be able to easily edit the document.", TrainingJobNumber = 10 });
            // This general entry sits among the job 10 entries but sets no number. Its position in
            // the list does not give it job 10; only the property does.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjheading", Comment = "Format and position paragraph heading per our default.  See OLH Headings and Titles." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10image", Comment = "BelvoVia will automatically insert one hard return before an image and one hard return after an image.  Please do not remove any of the hard returns (or add any extras).  See OLH How to Insert iPhone Images.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10instr", Comment = "Remove.  These are instructions you can follow, so they should not be transcribed as instruction to staff.  Please remove this and type letter elements properly on document.  See OLH Correspondence (Letters and Memos).", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10jerry", Comment = "This is an instruction you can follow as a typist.  See OLH Client Instructions to Staff regarding instructions the typist can follow.  See OLH Correspondence regarding formatting of the cc section.", TrainingJobNumber = 10 });
            // Like tjheading above, this entry and the next carry no job number although they sit
            // between job 10 entries.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjletterhead", Comment = "Never change the letterhead portion of a client's template in any way (font, size, position of elements, etc.).  See OLH Templates." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjnicole", Comment = "Remove – not dictated.  Type client's instruction as dictated and format as instruction to staff.  (We don't know what the client's signature block looks like, so that's not an instruction we can follow.)  See OLH Client Instructions." });
            // The job 10 entries resume here and continue down to tj10whenextra.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10notable", Comment = "Don't use tabs to create four columns of information.  The correct Word setting must always be used, to ensure the client is able to easily edit the document if needed.  The entries must be typed in a table.  See OLH Tabs, Tables, Columns.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10ralph", Comment = "Ralph Smith belongs here.  Client was providing Re information when she said the report was on (regarding) Ralph Smith.  See OLH Correspondence (Letters and Memos).", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10remissing", Comment = "Re: is a required element of letter.  Client provided Re info when she said the report was on Ralph Smith.  See OLH Correspondence (Letters and Memos).  (Remember to position per client's written instruction of full block.)", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10rship", Comment = "[Client] (in bold/brackets) should be typed above addressee (with a blank line between the two elements).  Client dictated a relationship instruction at the beginning of the audio, when she said the document was going to the client.  See OLH Correspondence (Letters and Memos).", TrainingJobNumber = 10 });
            // Several texts contain characters outside ASCII, such as the section sign here, en
            // dashes, curly apostrophes and curly quotes. Saving this file in an encoding that
            // cannot hold them would change the stored texts.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10section", Comment = "Section symbol should be used:  §  See OLH Abbreviations and Symbols.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10sectionspace", Comment = "Leave a space between the symbol and the section number.  See OLH Legal Citations.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10sethang", Comment = "Set hanging indent.  In a block style numbered paragraph, the number should be typed at the left margin, followed by a tab, and then a hanging indent should be set at 0.5\".  See OLH Numbered Paragraphs. CORRECT FORMATTING OF ALL THREE PARAGRAPHS.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10sig", Comment = "Client dictated an instruction to her staff regarding her signature block.  Type that instruction as dictated and format per our policy.  See OLH Client Instructions.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10tablecenter", Comment = "Please do not center unless client asks for it.  Our default of left justification should be used unless client or client template indicate otherwise.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10tableheadings", Comment = "Our default of all caps for headings should be used only when the client does not provide other instruction.  Since the client asked for bold and underlining, our default of all caps should not be used.  Use initial caps.  See OLH Headings and Titles.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10title", Comment = "This is the document title.  Please position and format per our default (all caps, bold, centered, positioned between Re section and salutation).  See OLH Headings and Titles and OLH Margins, Indentation and Spacing.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10titlecenter", Comment = "Title should be centered.  See OLH Headings and Titles and OLH Margins, Indentation and Spacing regarding position of title in full-block document.", TrainingJobNumber = 10 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10titlemissing", Comment = "Client dictated a document title when she said this was a STATUS REPORT.  See OLH Correspondence and OLH Headings and Titles.  (Title should be all caps, bold and centered, positioned between Re section and salutation.)", TrainingJobNumber = 10 });
            // tj10whenextra repeats tj10extrawhen above with the all-caps reminder appended, so
            // both exist as separate entries.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj10whenextra", Comment = "When using double spacing, don't add extra spacing between paragraphs.  See OLH Legal Pleadings.  CORRECT THROUGHOUT JOB AS NEEDED.", TrainingJobNumber = 10 });
            // The entries keyed to training job 1 start here; there are only four of them.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj1commproof", Comment = "Please make a list of your phonetic spellings throughout the job in Comments to Proof - i.e., My spelling:  Gary Baker  (This is needed for proofreaders to ensure consistency.)  See OLH Comments to Proof for a list of required comments.", TrainingJobNumber = 1 });
            // The text of tj1darrell is repeated word for word later under tjdarrell, which sets
            // no job number; editing one leaves the other unchanged.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj1darrell", Comment = "Darrell Mosely belongs here.  Client said document was on (regarding) Darrell Mosely.  See OLH Correspondence (Letters and Memos).", TrainingJobNumber = 1 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj1full", Comment = "Please follow client's instruction of full justification.  See OLH Client Instructions and OLH Margins, Indentation and Spacing.", TrainingJobNumber = 1 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj1remissing", Comment = "\"Re:\" is a required element in correspondence.  See OLH Correspondence.  Client dictated information for this at the beginning of the audio when he said the letter was on Darrell Mosely.", TrainingJobNumber = 1 });
            // Starts with tj2 but sets no job number, unlike the job 2 entries that follow.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2930", Comment = "Leave a space between 9:30 and p.m." });
            // The entries keyed to training job 2 start here. Their texts concern typing from a
            // PDF as written: punctuation, spelling, dates, titles, headings and page numbers.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2abbrperiod", Comment = "Period missing after abbreviation.  Type PDFs as written.  See OLH PDFs.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2amper", Comment = "Type the ampersand.  Basic keyboard symbols should be typed as written.  See OLH PDFs.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2cond", Comment = "Client wrote:  Cond.  (It means the conditions are safe.)", TrainingJobNumber = 2 });
            // Escaped sequences such as \" inside these strings produce a plain double quote in
            // the stored text.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2dash", Comment = "Please insert a dash here (rather than a hyphen) with a space on each side of the dash.  See OLH Grammar, Capitalization and Punctuation.  Note – type a space hyphen hyphen space.  It should turn the two hyphens into a dash.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2date", Comment = "Type the date as written.  Don't change the format.  See OLH PDFs and OLH PDF Examples and see OLH Dates and Numbers.  (The PDF is the equivalent of a client's verbal dictation.)", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2deeling", Comment = "Per OLH, don't correct client's spelling errors in PDFs.  Type PDFs as written.  See OLH PDFs.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2dena", Comment = "Client wrote:  Dena", TrainingJobNumber = 2 });
            // This text and tjemdash further down both ask for an en dash in place of an em dash,
            // with different OLH references.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2emdash", Comment = "Please insert an en dash here with a space on each side of the dash.  (This is an em dash, which should not be used in EvlaLin work.)  See OLH Hyphens and Dashes.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2font", Comment = "Document was typed in the wrong font.  Use client's default font / size (Arial 12 pt.) unless client indicates something different.  Per OLH, don't try to mirror a PDF's font.  See OLH PDFs and OLH PDF Examples and OLH Document Formatting.", TrainingJobNumber = 2 });
            // The three heading entries here are variants of one remark that differ in what to
            // add: bold, bold and underline, or underline alone.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2headingbold", Comment = "PDF shows paragraph headings bold and underlined.  Please add the bold to each heading.  See OLH PDFs.  CORRECT THROUGHOUT JOB AS NEEDED.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2headingboldunder", Comment = "PDF shows paragraph headings bold and underlined.  Please add the bold and underline to each heading.  See OLH PDFs.  CORRECT THROUGHOUT JOB AS NEEDED.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2headingunder", Comment = "PDF shows paragraph headings bold and underlined.  Please add the underline to each heading.  See OLH Faxes and OLH Fax Formats.  CORRECT THROUGHOUT JOB AS NEEDED.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2history", Comment = "Please remove – we allow client to make corrections to the PDF.  If client crosses something out, please skip over it.  See OLH PDFs and OLH PDF Examples.", TrainingJobNumber = 2 });
            // The text of tj2legible is repeated exactly under tjlegible further down, which has
            // no job number.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2legible", Comment = "If handwriting is not 100% legible and could go either way, please give the client the benefit of the doubt and type the correct spelling.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2mirror", Comment = "Per OLH, do not try to mirror line or page endings with PDF.  See OLH PDFs and OLH PDF Examples.  CORRECT THROUGHOUT JOB AS NEEDED.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2namissing", Comment = "There is a missing paragraph here.  Type all paragraphs that have handwritten text included, even if it says N/A.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2nolines", Comment = "Please remove underscore from handwritten portions of the fax (throughout the job).  Per OLH PDF Examples, do not include the lines beneath the text on the fill-in portion of the form.  The lines are there only as a guide for the client to write on.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2omit", Comment = "Remove.  This heading should be omitted, since client did not fill in data for this heading on the form.  If there is no data entered for a particular heading, just leave it out.  See OLH PDFs and see PDF video in Thinkific.  CORRECT THROUGHOUT JOB.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2page", Comment = "The PDF contains page numbers in footer, which are missing from this document.  Please use page numbering feature in BelvoVia to insert the page numbers, beginning on first page (as shown on PDF).  See OLH PDFs and OLH PDF Examples and What to Do.", TrainingJobNumber = 2 });
            // tj2finalpg and tj2namissing above both ask for every handwritten paragraph to be
            // typed, for different places in the document.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2finalpg", Comment = "The final paragraph is missing.  Please type all paragraphs that include handwritten text.  Be sure to scroll all the way down the PDF.  See OLH PDFs and OLH PDF Examples and What to Do.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2pm", Comment = "Include periods with p.m., as written.  See OLH PDFs and OLH PDF Examples.  Also see OLH Dates and Numbers regarding our default.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2punc", Comment = "Per OLH, type punctuation as written on PDF (and don't add punctuation not written).  See OLH PDFs and OLH PDF Examples.  Also see PDF video in OLH Getting Started / Training Videos.  CORRECT THROUGHOUT JOB AS NEEDED.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2safe", Comment = "Use capitalization shown on PDF.  See OLH PDFs.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2slash", Comment = "PDF shows a space on each side of the slash.  CORRECT THROUGHOUT JOB AS NEEDED.  See OLH PDFs.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2spell", Comment = "Type as written.  We do not correct client's spelling errors.  See OLH PDFs and OLH PDF Examples.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2stopunder", Comment = "Stop the underline at the colon (don't include the tab).  CORRECT THROUGHOUT JOB AS NEEDED.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2tab", Comment = "Insert one tab (no spaces) after colon.  See OLH PDFs and OLH PDF Examples and What to Do.  CORRECT THROUGHOUT JOB AS NEEDED.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2title", Comment = "PDF includes a title, which should be typed and formatted as written (initial caps, bold and centered).  See OLH PDFs and OLH PDF Examples.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2titlebold", Comment = "Title should be bold, as shown on PDF.  See OLH PDFs and OLH PDF Examples and What to Do.", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2titleheader", Comment = "Please position title at the top margin (not in the header).", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2two", Comment = "Per OLH, type faxes as written.  Also note –per OLH Numbers, use figures for all measurements.  (This would be a measurement of time.)", TrainingJobNumber = 2 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2type", Comment = "Type PDFs as written.  See OLH PDFs.", TrainingJobNumber = 2 });
            // The four asterisks are literal text; other entries, such as tjasterisksfour,
            // describe them as the mark for content that cannot be made out.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj2with", Comment = "Type **** here.  Client wrote the symbol for \"with\", but since only basic keyboard characters should be typed, use **** in place of the symbol.  See OLH PDFs and OLH PDF Examples and What to Do.", TrainingJobNumber = 2 });
            // Sets no job number despite its digits, like tj1099 and tj2930.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj315", Comment = "Per OLH, use figures for all measurements (minutes are a measurement of time).  In addition, see OLH regarding formatting of numbers 11 and over.  See OLH Dates and Numbers." });
            // The entries keyed to training job 3 start here, mostly about memo layout and
            // dictated dates.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3commproof", Comment = "Please make a list of your phonetic spellings throughout the job in Comments to Proof - i.e., My spellings: George and Sue Allen, Christine, etc.  (This is needed for proofreaders to ensure consistency.)  See OLH Comments to Proof.", TrainingJobNumber = 3 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3font", Comment = "Client's written instruction regarding font was not followed.", TrainingJobNumber = 3 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3indent", Comment = "All paragraphs should be indented (with one tab) unless client or client template indicate otherwise.  See OLH Correspondence (Letters and Memos), OLH Margins, Indentation and Spacing and OLH Tabs, Tables, Columns.  CORRECT THROUGHOUT JOB AS NEEDED.", TrainingJobNumber = 3 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3linepara", Comment = "There should be two blank lines between RE and the first paragraph in a memo.  See OLH Correspondence (Letters and Memos).", TrainingJobNumber = 3 });
            // tj3march10 and tjmarch10 further down carry identical text; only the first is keyed
            // to job 3.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3march10", Comment = "Since client is dictating the date, type just what he dictates.  (If client did not dictate the date, the current date, including the year, would be typed.)  See OLH Correspondence (Letters and Memos).", TrainingJobNumber = 3 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3notdirect", Comment = "Client said the memo was to the:  File of George and Sue Allen (not directly to them).", TrainingJobNumber = 3 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3plough", Comment = "Please use correct spelling for the context of the sentence:  plow  (A plough is a farm implement used for turning up soil.)", TrainingJobNumber = 3 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3reblank", Comment = "Remove – see above.  Client did not dictate information for the Re section, so this should be left blank.  (This is part of the information dictated for the TO field.)  Leave RE: but don't fill in to the right of it.", TrainingJobNumber = 3 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3rollover", Comment = "\"rollover\" is one word.", TrainingJobNumber = 3 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3titlecenter", Comment = "Title should be centered.  See OLH Correspondence (Letters and Memos).  When using default templates, be sure to choose the correct one for the document.  Client did not ask for \"everything at left margin,\" so the standard Memo template should be used.", TrainingJobNumber = 3 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3titleline", Comment = "There should be three blank lines under the title.   See OLH Correspondence (Letters and Memos).", TrainingJobNumber = 3 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3to", Comment = "Client said the memo was to the:  File of George and Sue Allen.", TrainingJobNumber = 3 });
            // tj3todd and tjtodd further down also carry identical text.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3todd", Comment = "Todd  (Client said \"Christine and Todd is\" and then corrected to \"are\".)", TrainingJobNumber = 3 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj3verbatimno", Comment = "Remove.  Client stumbled on his wording.  Allow client to make minor corrections (less than a full sentence), typing only the implied correction.  See OLH Typist Policies and Procedures.", TrainingJobNumber = 3 });
            // The entries keyed to training job 4 start here, about template use and comments to
            // proof.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj4commproof", Comment = "In addition to your phonetic spellings, Comment to Proof needed for special formatting instruction (i.e., Client asked for table headings to be bold and underlined). See OLH Comments to Proof.", TrainingJobNumber = 4 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj4commproofspell", Comment = "Please make a list of your phonetic spellings throughout the job in Comments to Proof - i.e., Ralph Smith, Maggie, etc.  (This is needed for proofreaders to ensure consistency.)  See OLH Comments to Proof.", TrainingJobNumber = 4 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj4heading", Comment = "Remove the word HEADING - this is an instruction to the typist, so it should not be transcribed.  See OLH Client Instructions.", TrainingJobNumber = 4 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj4mary", Comment = "When client mentioned Mary at the beginning of the audio, she was dictating instructions you could follow, so the reference to Mary should be ignored.  See OLH Client Instructions.", TrainingJobNumber = 4 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj4notemplate", Comment = "Remove – this is an instruction you can follow, so it should not be transcribed.  Please use the requested template (use template formatting, including font).  See OLH Instructions to Staff regarding instructions the typist can follow and see OLH Template Policies.", TrainingJobNumber = 4 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj4notemplateexp", Comment = "This job should be typed on the client's template, per client's request.  Be sure to use the font formatted on that template.  See OLH Client Instructions regarding instructions the typist can follow and see OLH Templates.", TrainingJobNumber = 4 });
            // Sets no job number, and no entry in this list uses TrainingJobNumber 5 or 6.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj5498", Comment = "A 5498 is a tax form reporting IRA contributions." });
            // The entries keyed to training job 7 start here. tj720hyno and tj7agehyno give nearly
            // the same hyphen guidance with different wording.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj720hyno", Comment = "Hyphens not appropriate here.  Please hyphenate only when used as a compound adjective (followed by a noun – such as 20-year-old female) or if the client dictates.", TrainingJobNumber = 7 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj7agehyno", Comment = "Hyphen not appropriate here.  Please hyphenate only when used as a compound adjective preceding a noun (i.e., 20-year-old female) or if the client dictates the hyphen.  See OLH Hyphens and Dashes.", TrainingJobNumber = 7 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj7date", Comment = "Not dictated - remove.  (The date is only automatically added in correspondence:  letters, emails, and memos.)", TrainingJobNumber = 7 });
            // tj7instr and tj7instr2 form a pair, the second adding an alternative reading to the
            // first; they are still two separate entries.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj7instr", Comment = "Remove this paragraph.  This is for your information only (not part of the report).  See OLH Client Instructions regarding instructions/info meant for the typist.", TrainingJobNumber = 7 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj7instr2", Comment = "It could also be considered instruction to staff.  In that case, it should be typed as dictated and formatted in bold/brackets.", TrainingJobNumber = 7 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj7none", Comment = "This is not a complete sentence (it’s part of the previous sentence).", TrainingJobNumber = 7 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj7photos", Comment = "Dictated in singular tense.  If the dictation is not clearly articulated, please give the client the benefit of the doubt and choose the word that is grammatically correct. You can tell from the context of the sentence that it's a single photo.", TrainingJobNumber = 7 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj7template", Comment = "Client templates are used ONLY when requested.  A template was not requested for this job.  Remove all template elements, such as all caps, text in header and footer, sample text, full justification, font size, etc.", TrainingJobNumber = 7 });
            // The entries keyed to training job 8 start here, covering Re sections, numbered
            // paragraphs, headings and pagination.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8after", Comment = "After making correction above, another tab will be needed to keep the two numbers aligned.  See OLH Correspondence (Letters and Memos) regarding multi-line Re section.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8another", Comment = "Another tab is needed to line up the numbers.  All information in the Re section must be lined up with tab(s).  See OLH Correspondence (Letters and Memos).", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8aoe", Comment = "Format acronym as shown on EvlaLin Word List.  See OLH Word Lists.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8auto", Comment = "Per OLH, do not use automatic numbering unless the client requests it.  Tab from the margin, type the number (don't allow automatic formatting to fill it in), and then tab again and type the paragraph.  See OLH Numbered Paragraphs.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8blankgap", Comment = "There should be one blank line between paragraph and heading (even at the bottom of a page) unless client gives other instructions.  If client were to edit text above, the extra hard returns would move, leaving a noticeable gap.  See OLH Pagination.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8colon", Comment = "Client dictated a colon after the heading.", TrainingJobNumber = 8 });
            // The comments-to-proof texts for job 8 come in three variants, for heading
            // formatting, spellings and title formatting, each its own entry.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8commproofforhead", Comment = "In addition to your phonetic spellings, Comment to Proof needed for special formatting instruction (i.e., Client asked for heading to be bold and underlined and dictated a colon).  See OLH Comments to Proof.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8commproofspell", Comment = "Please make a list of your phonetic spellings throughout the job in Comments to Proof - i.e., Laura, Jessica Brown, John, etc.  (NOTE – it's not necessary to include spellings that are on client's word list or EvlaLin Word List.)  See OLH Comments to Proof.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8commprooftitle", Comment = "In addition to your phonetic spellings, Comment to Proof needed for special formatting instruction (i.e., Client asked for title to be all caps and underlined). See OLH Comments to Proof.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8font", Comment = "Client's written instructions ask for this job to be typed in Times New Roman.  Please be sure to read client instructions (and word list) thoroughly, both when you first receive a job and again before you submit it, to avoid complaints from the client.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8heading", Comment = "Should be initial caps.  Client asked for heading to be bold and underlined but did not ask for all caps.  Client instructions should be used in place of (not in addition to) our default formatting.  See OLH Headings and Titles.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8ms", Comment = "Ms. was dictated before the name.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8numparline", Comment = "Use correct line spacing between the two paragraphs.  See OLH Numbered Paragraphs.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8page", Comment = "Page break not appropriate.  Client dictated only one document.  Allow text to flow naturally across pages within a multi-page document.  The correct word processing setting must always be used, to ensure the client is able to easily edit the document.  See OLH Pagination.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8parindent", Comment = "Remove paragraph indentation setting and use a tab to indent each line to our default of 0.5\".  See OLH Margins, Indentation and Spacing.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8retab", Comment = "All information in the Re section must be lined up with tab(s) – no spaces.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8standard", Comment = "Incorrect formatting of numbered paragraphs.  Please review OLH Numbered Paragraphs regarding standard numbered paragraphs.  (Tab from the margin, type the number, tab again and type the paragraph.  Allow second line to wrap to margin.)", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8title", Comment = "Client asked for the title to be all caps/underlined but did not ask for bold.  Client instructions should be used in place of (not in addition to) our default formatting.  See OLH Headings and Titles.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8usaa", Comment = "USAA Claims is part of the address block - it should be positioned below the addressee name (without bold or brackets).  See OLH Correspondence (Letters and Memos) for example and information.", TrainingJobNumber = 8 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj8workers", Comment = "Should be plural possessive.  See dictated phrase in the EvlaLin Word List.", TrainingJobNumber = 8 });
            // The entries keyed to training job 9 start here, the last numbered group, covering
            // legal citations, times, templates and all-caps instructions.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj92notpc", Comment = "Just the (2) should be in parenthesis – PC should be outside of parens.  594(B)(2) is the Penal Code.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj92paren", Comment = "The 2 should be in parenthesis:  (2)   Client said, \"parenthetical 2\".", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj930pm", Comment = "Include a space between 9:30 and p.m. (two separate \"words\").", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9at2", Comment = "Misunderstood.  Please listen again and consider the context.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9b", Comment = "Should be caps, per client's written instruction to type entire document in all caps.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9commproof", Comment = "Please make a list of client's verbal spellings as well as your phonetic spellings throughout the job in Comments to Proof - i.e., My spelling:  WATSON; client spellings:  THOMAS HOPPS, HARVEST.   See OLH Comments to Proof.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9date", Comment = "Client is dictating a date here.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9dob", Comment = "Client is dictating a date of birth here.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9fontsize", Comment = "Document was typed in the wrong font size - should be 11 pt., per client template.  Client template formatting must be used, unless otherwise instructed.  Template formatting overrides client's default.  See OLH Templates.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9hyno", Comment = "Hyphen not appropriate here.  Please hyphenate only when used as a compound adjective followed by a noun (such as half-inch pipe) or if the client dictates the hyphen.  See OLH Grammar, Capitalization and Punctuation.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9military", Comment = "Military (24-hour) time should be typed without a colon.  See OLH Dates and Numbers.", TrainingJobNumber = 9 });
            // tj9no and tj9pound both end with the same abbreviation advice; the second also
            // forbids the symbol.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9no", Comment = "When a figure(s) immediately follows, please abbreviate to No. (all caps in this job, due to client instructions).  See OLH Abbreviations and Symbols.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9officerposs", Comment = "Should not be possessive (this is the client's title).", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9paren", Comment = "Remove parenthesis.  See client's written instruction regarding sample text (including parenthesis).", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9parenrept", Comment = "Remove parens from report number in header.  See client's written instruction, which specifically mentions sample text and parenthesis.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9pound", Comment = "Do not use symbols unless client requests.  When a figure(s) immediately follows, please abbreviate to NO. (all caps in this job, due to client instructions).  See OLH Abbreviations and Symbols and OLH Number Formatting.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9seven", Comment = "Only the seven-digit report number of 16-10994 should be typed in the header.  See client's written instruction.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9slash", Comment = "Client template shows a slash here.  See OLH Templates.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9tempmissing", Comment = "An important part of the template is missing below.  See client's written instructions.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9titlemissing", Comment = "Dictation missing - client's title was dictated before his name.", TrainingJobNumber = 9 });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tj9twoblank", Comment = "Per client template, there should be two blank lines here.  Follow client template formatting.", TrainingJobNumber = 9 });
            // From here to the end, no entry sets a TrainingJobNumber. The identifiers run roughly
            // in alphabetical order and hold general feedback not tied to one training job.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjab", Comment = "See above." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjabbr", Comment = "Please type as dictated (client did not dictate the abbreviation).  See OLH Abbreviations and Symbols." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjabrupt", Comment = "[dictation ends here] should be typed (in brackets but no bold) when dictation ends abruptly.  See OLH Typing Policies and Procedures." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjabruptbold", Comment = "[dictation ends here] should not be bold.  Bold/brackets formatting is reserved for instructions dictated by the client.  See OLH Typing Policies and Procedures." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjabruptboldpsn", Comment = "[dictation ends here] should not be bold and it should be positioned outside of the instruction to staff.  It's a SW policy and not dictated by the client, so it's not considered instruction to staff.  See OLH Typing Policies and Procedures." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjaccnum", Comment = "Be extra careful with accuracy of dates/numbers, as this could be easily overlooked by client, which would result in a document going out with inaccurate information." });
            // tjacronym and tjtv further down carry identical text under different identifiers.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjacronym", Comment = "Acronyms should be typed in all caps.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjacronymno", Comment = "Client did not dictate the acronym here.  Type the phrase as dictated and capitalize phrase as shown on EvlaLin Word List.  See OLH Word Lists." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjaddcommas", Comment = "Add correct punctuation throughout document (i.e., commas after introductory phrases, before coordinating conjunctions, between listed items, etc.).  See OLH Grammar, Capitalization and Punctuation.  CORRECT THROUGHOUT JOB AS NEEDED." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjaddpunc", Comment = "Add correct punctuation to document (i.e., periods at the ends of sentences, commas after introductory phrases, before coordinating conjunctions, between listed items, etc.).  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjaddpuncadd", Comment = "Please add correct punctuation to address block." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjaddressre", Comment = "Leave just one blank line between addressee information and Re section (we don't leave placeholders).  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjage", Comment = "Per OLH, ages should be typed in figures (measurement of time).  In addition, numbers 11 and over should be typed in figures.  See OLH Dates and Numbers." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjambulations", Comment = "Client dictated in singular tense.  If the dictation is not clearly articulated and could go either way, please give the client the benefit of the doubt and choose the word that is grammatically correct.  (\"ambulations\" is not a word.)" });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjamper", Comment = "Ampersand not dictated - type out the word \"and\".  See OLH Abbreviations and Symbols regarding use of symbols." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjampm", Comment = "Please use periods with a.m. and p.m.  See OLH Dates and Numbers regarding times." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjappcap", Comment = "Applicant should not be initial capped unless client asks for it (verbally, or in a word list or written instructions).  See OLH Grammar, Capitalization, Punctuation.  Please correct throughout this job." });
            // Several texts repeat this benefit-of-the-doubt sentence, either alone or appended to
            // a specific correction, such as tjas below and tj7photos above.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjarticulate", Comment = "If the dictation is not clearly articulated and could go either way, please give the client the benefit of the doubt and choose the word that is grammatically correct." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjas", Comment = "Client said:  as      NOTE - If the dictation is not clearly articulated and could go either way, please give the client the benefit of the doubt and choose the word that is grammatically correct." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjasteriskname", Comment = "Per OLH, avoid using **** for names unless it's absolutely obscured and you cannot make it out at all.  Otherwise, just do your best to type what you can read/hear, use common spellings or spell phonetically.  See OLH Hard to Hear Words." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjasterisksfour", Comment = "Use four asterisks if you cannot understand the dictation:  ****   See OLH Hard-to-Hear Words." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjattention", Comment = "Remove – attention line should be typed only when dictated.  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjattyatlaw", Comment = "No hyphens here.  Please follow our policy of hyphenating only when used as a compound adjective preceding a noun (or if the client dictates the hyphens).  See OLH Grammar, Capitalization and Punctuation / Hyphens and Dashes." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjautoclosing", Comment = "Incorrect method of indentation.  Use regular tabs to position signature block.  Do not use First Line Indent, hanging indents, or increased left indentation.  See OLH Margins, Indentation and Spacing and OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjautodate", Comment = "Per OLH, automatic formatting is not permitted unless client or client template indicate otherwise.  Tabs must be used to position the date.  See OLH Margins, Indentation and Spacing and OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjautorecog", Comment = "It’s important that you’re able to recognize when automatic formatting has been used.  Be sure to work with show/hide turned on, so you can easily see your formatting marks.  See OLH Show/Hide." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjavoidconj", Comment = "Insert a comma and continue with the same sentence.  Avoid starting a sentence with a conjunction unless client dictates a period before it.  See OLH Grammar, Capitalization and Punctuation." });
            // tjbeep and tjchime further down carry identical text.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjbeep", Comment = "Listen for beep and refer to dropdown box that shows timestamps where images should be inserted.  See OLH How to Insert iPhone Images." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjbefore", Comment = "Before/After Spacing should not be used unless client or client template indicate otherwise (both should be set at 0 pt.).  A hard return should be inserted between elements here.  See OLH Margins, Indentation and Spacing." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjbilateral", Comment = "\"bilateral\" is one word." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjblankgap", Comment = "There should be one blank line between paragraphs (even at the bottom of a page) unless client gives other instructions.  If client were to edit text above, the extra hard returns would move, leaving a noticeable gap.  See OLH Pagination." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjblankgaptable", Comment = "There should be one blank line between table and paragraph heading (even at the bottom of a page) unless client gives other instructions.  If client were to edit text above, the extra hard returns would move, leaving a noticeable gap.  See OLH Pagination." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjblnumpar", Comment = "See OLH Numbered Paragraphs regarding block-style numbered paragraphs." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjboldoff", Comment = "Turn off bold here.  Please get in the habit of turning off any font enhancements as soon as you're finished using them, so that the client doesn't run into unexpected formatting when making edits to the document." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjbullet", Comment = "Bullets are not formatted correctly.  Please use default formatting for bulleted items (left indent 0.25”, hanging indent is another 0.25”).   See OLH Bulleted Lists and Numbered Bullets." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjbulletline", Comment = "Use correct line spacing between each bulleted item.  See OLH Bulleted Lists and Numbered Bullets." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcandr", Comment = "Initial cap.  Per EvlaLin Word List, phrase should be initial capped:  Compromise and Release" });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcandrnoamper", Comment = "Ampersand should be used only when client dictates or word list indicates.  See EvlaLin Word List for correct formatting of the phrase (ampersand should be used only with acronym)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcannot", Comment = "\"cannot\" is one word." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcanvased", Comment = "Misspelled.  Please be sure to use correct spelling for the context of the sentence.  See OLH Grammar, Capitalization and Punctuation." });
            // tjcap, tjcase and tjpunc further down each hold only the same reference sentence.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcap", Comment = "See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcase", Comment = "See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcaseinchiefcap", Comment = "Should not be capitalized.  See OLH Grammar, Capitalization and Punctuation and EvlaLin Word List." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcaseinchiefhy", Comment = "Hyphens not appropriate here.  Please hyphenate only when used as a compound adjective (preceding a noun) or if the client dictates.  See OLH Grammar, Capitalization and Punctuation and see EvlaLin Word List." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcclower", Comment = "Our default is cc: (lower case).  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcctab", Comment = "Insert a tab (no spaces) after the colon in cc section.  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcheckword", Comment = "Always check client's word list (and instructions) before starting a job, and then again before submitting, to ensure that you haven't missed anything." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjchime", Comment = "Listen for beep and refer to dropdown box that shows timestamps where images should be inserted.  See OLH How to Insert iPhone Images." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjchinstrfail", Comment = "Please be sure to read client instructions (and word list) thoroughly, both when you first receive a job and again before you submit it, to avoid complaints from the client." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjclinstr", Comment = "See OLH Client Instructions." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjclosebracket", Comment = "Close bracket here (end of instruction to staff)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjclosingno", Comment = "Please remove.  Complimentary close was not dictated and is not a required element of correspondence.  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjclunky", Comment = "NOTE - this is a clunky sentence, but we don't correct client errors, so the best we can do is add appropriate punctuation to make the sentence readable." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjclword", Comment = "Misspelled.  Client word list spellings must be used unless client indicates otherwise.  See OLH Word Lists." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcnr", Comment = "Please listen again and see client's word list." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcode", Comment = "Type the word as dictated.  Client said Code (with a capital C)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcomma", Comment = "Comma needed.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcommalist", Comment = "Commas needed between listed items.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcommproofadd", Comment = "This name should be added to your list of phonetic spellings in Comments to Proof.  See OLH Comments to Proof for a list of requirements." });
            // The comments-to-proof entries here vary in what they ask to list: missing comments,
            // names, or client and typist spellings.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcommproofmissing", Comment = "Required Comments to Proof not left (client oral spellings, typist phonetic spellings, special instructions).  See OLH, Comments to Proof." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcommproofname", Comment = "Include a list of your spellings for names throughout job in Comments to Proof.  See OLH Comments to Proof." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcommproofspell", Comment = "Please make a list of client's verbal spellings as well as your name spellings throughout the job in Comments to Proof.   See OLH Comments to Proof." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcompline", Comment = "Per OLH, there should be two blank lines under the complimentary close.  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcondhy", Comment = "Conditional hyphens should never be used in EvlaLin work.  See OLH Grammar, Capitalization and Punctuation.    Be sure to work with show/hide turned on, so you can easily see your formatting marks.  See OLH Using Show/Hide." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjconjstart", Comment = "Please avoid starting a sentence with a conjunction (unless the client dictates a period before it).  Per OLH, insert a comma before a coordinating conjunction and continue with the same sentence.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcontraction", Comment = "Type contraction as dictated.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcoord", Comment = "Comma needed before coordinating conjunction. See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcoord2", Comment = "Comma needed before coordinating conjunction." });
            // Holds only the all-caps reminder sentence that many other texts end with;
            // tjcorrectfoot extends it to footnotes.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcorrect", Comment = "CORRECT THROUGHOUT JOB AS NEEDED." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcorrectfoot", Comment = "CORRECT THROUGHOUT JOB AS NEEDED, INCLUDING FOOTNOTE." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcorrectgram", Comment = "NOTE - we don't correct client's grammar or wording.  Type as dictated and add correct punctuation to make the sentence readable." });
            // tjcorresp and tjmemo further down carry identical text.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcorresp", Comment = "See OLH Correspondence (Letters and Memos) for example and information." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcrumpled", Comment = "Client said \"trampled\" (with a southern accent). There will be minor variations in pronunciation occasionally, as we have many clients with various accents." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcustomno", Comment = "Client did not dictate a custom file name, so that field should be left blank when submitting job.  Do not create your own custom file names.  Type only when dictated.  See OLH Custom File Names." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjcustomnodetail", Comment = "Client did not dictate a custom file name, so that field should be left blank when submitting job.  (You typed ____ in the custom file name field.)  Do not create your own custom file names.  Type only when dictated.  See OLH Custom File Names." });
            // Same text as tj1darrell, but without a job number.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjdarrell", Comment = "Darrell Mosely belongs here.  Client said document was on (regarding) Darrell Mosely.  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjdatefig", Comment = "Please type out the date (i.e., January 1, 2020), unless the client asks for a numeric date.  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjdatehyslash", Comment = "Unless client specifies, either slashes or hyphens are fine with numeric dates, but don't mix slashes and hyphens within the same job." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjdatemissing", Comment = "Per OLH, the current date should be typed on letters, unless client asks for something different.  See OLH Correspondence (Letters and Memos) regarding correct position of the date." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjdatesample", Comment = "Replace sample language with the client's dictation.  (The word Date is here to show you where to position the current date.)  Sample language should not be left on a submitted document.  See OLH Templates and OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjdena", Comment = "Dena    NOTE - Per OLH, avoid using **** for names unless it's absolutely obscured and you cannot make it out at all.  Otherwise, just do your best to type what you can read/hear.  See OLH Hard to Hear Words." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjdoctor", Comment = "Should be abbreviated to Dr. when used as a title preceding a name.  See OLH Abbreviations and Symbols.  CORRECT THROUGHOUT JOB AS NEEDED." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjedit", Comment = "The correct word processing setting should always be used, to ensure the client will be able to easily edit the document." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjelem", Comment = "Use correct line spacing between each element.  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjelementone", Comment = "Leave just one blank line between elements.  See OLH Correspondence (Letters and Memos) and OLH Margins, Indentation and Spacing." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjemail", Comment = "Per EvlaLin Word List, should be email (no hyphen).  See OLH Using Word Lists." });
            // tjemail1 and tjemail2 form a two-part remark split across two entries.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjemail1", Comment = "It is a serious breach of confidentiality to place your own email address into the submission screen of BelvoVia.  This means a copy of the finished document would be emailed to you." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjemail2", Comment = "Never fill out this email address box unless clearly directed to do so by a client, and if there is any doubt, a help ticket must be opened to get direction on how to proceed.  Please review OLH regarding Additional Email Addresses." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjemdash", Comment = "Please insert an en dash here.  This is an em dash, which should not be used in EvlaLin work.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjend", Comment = "One or two hard returns under the last line of typing is sufficient.  Adding too many can potentially cause a blank page to open." });
            // Written wholly in parentheses, as an aside to accompany another remark.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjendfont", Comment = "(If client were to click into the end of this document to add text, it would display in the wrong font.)" });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjendofdic", Comment = "This should not be typed.  It's for your information only.  See OLH Typing Policies and Procedures and Client Instructions (meant for typist)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjendparen", Comment = "See above.  Client said to end the paren." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjeng", Comment = "English language error.  Use correct spelling for the context of the sentence.  Proofread carefully.  See OLH Grammar, Capitalization, Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjengspell", Comment = "Use correct spelling for the context of the sentence.  See OLH Grammar, Capitalization, Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjentirefont", Comment = "Ensure that entire job (including hard returns) is formatted in the correct font/size.  The correct Word setting should always be used, to ensure the client will be able to easily edit the document." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjffo", Comment = "Listen to the first letter again." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjfirst", Comment = "First Line Indent (automatic formatting) should not be used unless client or client template indicate otherwise.  Please indent paragraphs with a tab to our default of 0.5\".  See OLH Margins, Indentation and Spacing and OLH Tabs, Tables, Columns." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjfollowup", Comment = "Hyphen not appropriate here (should be two words).  Please hyphenate only when used as a compound adjective preceding a noun (i.e., follow-up phone call) or if the client dictates the hyphen.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjfollowupone", Comment = "Must be two words when using as a verb." });
            // Like tj2font, this names the client's default font and size inside the text itself,
            // so changing that default means editing the string.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjfont", Comment = "Document was typed in the wrong font.  Use client's default font / size (Arial 12 pt.) unless client indicates something different.  The Word document will open in the correct font, and the information is found in the Job Information screen of BelvoVia." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjfontenhance", Comment = "Please remove bold here.  Remember to turn off font enhancements as soon as you're finished with them.  The correct Word setting should always be used, to ensure the client will be able to easily edit the document." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjfontwrong", Comment = "(EvlaLin default templates always paste in Times New Roman, but document must be changed back to client's default font.  See OLH How to Use Templates.)" });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjfootnprints", Comment = "\"footprints\" is one word." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjforce", Comment = "Remove tab within the sentence/paragraph.  Never use tab(s), hard return(s) and/or space(s) to force text to wrap.  The correct word processing setting must always be used, to ensure the client is able to easily edit the document if needed." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjfull", Comment = "Client did not ask for full justification, so our default of left justification should be set throughout this job.  (The right edge of the document should not be vertically aligned.)  See OLH Margins, Indentation and Spacing." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjfullfrom", Comment = "From here down, full justification is set.  Client did not ask for full justification, so our default of left justification should be used.  (The right edge of the document should not be vertically aligned.)  See OLH Margins, Indentation and Spacing." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjgcbox", Comment = "Remember to check off the Group Conversation box (in the Job Submission tab) on the screen before you hit the blue Submit button to ensure the job is properly flagged in the system and is routed to a GC typist.  See OLH Group Conversations for Typists." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjhangtwo", Comment = "Set hanging indent.  Format block-style numbered paragraphs per our policy, even if the paragraph is too short to wrap.  The correct Word setting should always be used, to ensure client will be able to easily edit the document." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjheadingbold", Comment = "Format heading per our default (all caps, no bold).  See OLH Headings and Titles." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjheadingcolon", Comment = "Colon wasn't dictated and it's not our default to include it with a paragraph heading.  See OLH Headings and Titles." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjheadingpsn", Comment = "Position heading per our default (left margin).  See OLH Headings and Titles." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjheadpara", Comment = "Hit Enter again to include a blank line between heading and paragraph.  See OLH Headings and Titles." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjheadtitle", Comment = "See OLH Headings and Titles." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjherefull", Comment = "From here down, full justification is set.  Client did not ask for full justification, so our default of left justification should be set throughout job (right edge of document should not be vertically aligned).  See OLH Margins, Indentation and Spacing." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjheyjustin", Comment = "Semi-colon (or period) needed here.  Please avoid run-on sentences.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjhhw", Comment = "See OLH Hard-to-Hear Words." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjhotline", Comment = "\"hotline\" is one word.  Use correct spelling for the context of the sentence.  See OLH Grammar, Capitalization, Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjhotswitch", Comment = "\"hotline\" and \"switchboard\" are each one word." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjhy", Comment = "This is a compound adjective (preceding a noun), so it should be hyphenated.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjhyno", Comment = "Hyphen not appropriate here.  Please hyphenate only when used as a compound adjective (followed by a noun) or if the client dictates the hyphen.  See OLH Grammar, Capitalization and Punctuation / Hyphens and Dashes." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjhynoun", Comment = "Please do not use a hyphen between the compound adjective and the noun.  There should be a space here." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjhysno", Comment = "Hyphens not appropriate here.  Please hyphenate only when used as a compound adjective (preceding a noun) or if the client dictates the hyphen.  See OLH Grammar, Capitalization and Punctuation / Hyphens and Dashes." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjident", Comment = "Comma needed before identifying phrase.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjinaudible", Comment = "We do not use [inaudible] in EvlaLin work.  Please review our policy in OLH Hard-to-Hear Words and follow our policy when you cannot understand a word or phrase." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjincapswwl", Comment = "Initial cap dictated phrase as shown on EvlaLin Word List.  See OLH Word Lists." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjinstrtyp", Comment = "Remove – this is information for the typist (it should not be transcribed).  See OLH Client Instructions regarding instructions/ information meant for the typist." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjintro", Comment = "Comma needed after introductory word(s).  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjiphone", Comment = "See OLH How to Insert iPhone Images." });
            // The two Keep with Next entries here give complementary advice: select as little as
            // possible, and mark just the heading and its hard return.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjkwnleast", Comment = "Always select the least amount/number of lines necessary to do the job, since selecting too much can result in large chunks of blank space if a client edits the job." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjkwntoomuch", Comment = "When using Keep with Next, mark just the heading and the hard return under it, so the \"next\" thing (the paragraph) stays together." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjlask", Comment = "Client wrote:  lack   NOTE - If handwriting is not 100% legible and could go either way, please give the client the benefit of the doubt and type the correct spelling." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjleading0", Comment = "Don't change the date format – type as dictated (leading 0 was not dictated).  See OLH Dates and Numbers." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjlegalcit", Comment = "See OLH Legal Citations." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjlegalplead", Comment = "See OLH Legal Pleadings." });
            // Same text as tj2legible, without a job number.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjlegible", Comment = "If handwriting is not 100% legible and could go either way, please give the client the benefit of the doubt and type the correct spelling." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjletternum", Comment = "When letters are part of a number (claim number, file number, case number, etc.), use all caps (i.e., SFO2349987).  CORRECT THROUGHOUT JOB AS NEEDED." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjletterto", Comment = "Please remove the words \"Letter to\" - they are an instruction to the typist and should not be typed as part of the relationship instruction. See OLH Instructions to Staff." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjlinelast", Comment = "There should be one blank line between last paragraph and closing.  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjlisten", Comment = "Please listen again." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjmailingbold", Comment = "Mailing instruction should be bold.  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjmailingfor", Comment = "Format mailing instruction per our default.  See OLH Correspondence and OLH Setting Up a Letter:  Examples." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjmailingmissing", Comment = "Client dictated a mailing instruction, which is missing.  Format mailing instruction per our default.  See OLH Correspondence (Letters and Memos)." });
            // Same text as tj3march10, without a job number.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjmarch10", Comment = "Since client is dictating the date, type just what he dictates.  (If client did not dictate the date, the current date, including the year, would be typed.)  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjmemo", Comment = "See OLH Correspondence (Letters and Memos) for example and information." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjmis", Comment = "Misunderstood.  Please listen again." });
            // tjmiseng and tjmisspellcontext further down carry identical text; tjmisseng differs
            // only by dropping the proofreading sentence.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjmiseng", Comment = "Misspelled.  Use correct spelling for the context of the sentence.  Proofread carefully.  See OLH Grammar, Capitalization, Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjmismis", Comment = "Mistyped/misunderstood." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjmiss", Comment = "Since Ms. and Miss often sound virtually identical, our preference is to use Ms. unless the client actually spells the word M-I-S-S or over-enunciates the pronunciation so that it's unmistakable (Missssssss).  See OLH Abbreviations and Symbols." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjmisscont", Comment = "Missing word and then the same sentence continues.   A comma will be needed before the coordinating conjunction.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjmisseng", Comment = "Misspelled.  Use correct spelling for the context of the sentence.  See OLH Grammar, Capitalization, Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjmissingdic", Comment = "There is dictation missing at the end of the sentence.  If you cannot understand what the client is saying, please follow our policy in OLH Hard-to-Hear Words." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjmisspellcontext", Comment = "Misspelled.  Use correct spelling for the context of the sentence.  Proofread carefully.  See OLH Grammar, Capitalization, Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjnewpara", Comment = "Please don't start a new paragraph unless client requests (see exceptions in OLH).  See OLH Margins, Indentation and Spacing." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjno", Comment = "When a figure(s) immediately follows, please abbreviate to No./Nos.  See OLH Abbreviations and Symbols." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjnoaudio", Comment = "This job should be submitted as Complete.  You must open a ticket and receive permission before submitting any job as No Audio/No Fax.  It would not have been permitted with this job since there is a fax (the PDF).  See OLH PDFs and OLH No Audio/No Fax." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjnocap", Comment = "Should not be capitalized.  See OLH Grammar, Capitalization, Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjnocommadep", Comment = "No comma here (phrase that follows is dependent).  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjnoperiod", Comment = "No period here (not a complete sentence and not dictated).  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjnorthwest", Comment = "Audio isn't great here, but client said:  northwest (which is also included on client's word list)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjnumover", Comment = "Numbers 11 and over should be typed in figures.  See OLH Dates and Numbers." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjnumpar", Comment = "See OLH Numbered Paragraphs." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjnumparline", Comment = "Use correct line spacing between paragraphs.  See OLH Numbered Paragraphs." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjnumunder", Comment = "Numbers under 11 should be spelled out.  See OLH Dates and Numbers." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjonespace", Comment = "There should be just one space between words within a sentence." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjongoing", Comment = "\"ongoing\" is one word (not hyphenated)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjopenbracket", Comment = "Open bracket (beginning of instruction to staff).  See OLH Client Instructions." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjordinals", Comment = "Remove ordinal.  Per OLH, ordinals should not be used (except for verbatim jobs or if the day is dictated before the month).  See OLH Dates and Numbers." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjpanelist", Comment = "Should be two words for this context:  panel list" });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjparen", Comment = "Client said \"paren\" – this is a common request for parenthesis." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjpartial", Comment = "This job should be submitted as Complete, instead of a Partial.  See OLH How and When to Submit Partials." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjpause", Comment = "Per OLH, pause words should not be typed in non-verbatim jobs.  Please ignore pause words such as uh, um, stutters, repeated words, etc.  See OLH Grammar, Capitalization and Punctuation.  CORRECT THROUGHOUT JOB AS NEEDED." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjpdf", Comment = "See OLH PDFs and OLH PDF Examples." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjperiod", Comment = "Per OLH, insert a period at the end of a sentence.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjpossessive", Comment = "Should be possessive.  Clients will usually not dictate apostrophes, but they expect that the typist will recognize when a possessive has been dictated and type appropriately.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjprofessional", Comment = "Our clients are expecting that their documents will be completed by professional transcriptionists, so it's important that errors like this are never made." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjproof", Comment = "Proofread carefully and always run a spell-check before submitting." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjpsych", Comment = "Should be psyche (for this context).  In workers' compensation law, psyche is pronounced (sike), meaning the totality of elements forming the mind." });
            // The third entry holding only the grammar reference sentence, alongside tjcap and
            // tjcase.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjpunc", Comment = "See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjpuncdollar", Comment = "Please add correct punctuation to dollar amount (i.e., comma between thousand and hundred).  See OLH Grammar, Capitalization and Punctuation.  CORRECT THROUGHOUT JOB AS NEEDED." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjrecap", Comment = "Our default for Re is initial cap.  Please do not use all caps unless client or client template indicate otherwise.  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjremulti", Comment = "All information in Re section must be lined up with tab(s).  See OLH Correspondence (Letters and Memos) regarding multi-line Re section." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjresal", Comment = "Leave just one blank line between Re section and salutation.  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjretab", Comment = "Insert a tab (no spaces) after the colon in Re section. See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjrollover", Comment = "\"rollover\" is one word for this context." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjrshipaddressee", Comment = "Hit Enter again to include a blank line between relationship instruction and address block.  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjrshipmissing", Comment = "Client dictated the relationship instruction [Client], which must be typed in bold/brackets above the address block for the benefit of the client's staff.  See OLH Correspondence (Letters and Memos) for example." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjrunon", Comment = "Please avoid run-on sentences by inserting the correct punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjsalcomma", Comment = "Our default is a colon after the salutation.  Comma should be used only when client / client template indicate to do so.  See OLH Correspondence (Letters and Memos)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjsalmissing", Comment = "The salutation is a required element of correspondence.  See OLH Correspondence (Letters and Memos) regarding typing the salutation when not dictated." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjsalspace", Comment = "Remove space before colon.  A space should be included only in a blank salutation.  See OLH Correspondence (Letters and Memos) for example and information." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjsample", Comment = "Remove – per OLH Templates, all unused sample template information must be removed from your document prior to submitting." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjsecondpagehead", Comment = "Remove text from header - it was not dictated and it's not our default to include it.  See OLH Headers and Footers and OLH Correspondence (Letters and Memos) for example and information." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjshowhide", Comment = "Be sure to work with show/hide turned on, so you can easily see your formatting marks.  See OLH Using Show/Hide." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjsingpossessive", Comment = "Should be singular possessive.  Use correct spelling for the context of the sentence.  Proofread carefully.  See OLH Grammar, Capitalization, Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjspace", Comment = "Incorrect spacing between sentences.  Hit the space bar twice between sentences unless the client requests otherwise.  See OLH Margins, Indentation and Spacing.  CORRECT THROUGHOUT JOB AS NEEDED." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjspacing", Comment = "See OLH Margins, Indentation and Spacing." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjspanish", Comment = "Remove (reject with nothing typed in the document).  Undictated text is only typed if OLH or Help Desk specifically tells you to do so.  The info in OLH regarding typing rejection reason is for PRs (rejecting jobs back to typing)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjspellout", Comment = "Remove.  Client provided spelling for your information only.  Spellings are typed out only in verbatim jobs (which are typed by a specialized group of typists)." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjswitch", Comment = "\"switchboard\" is one word." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjtableborders", Comment = "Table borders should be visible unless client indicates otherwise.  See OLH Tabs, Tables, Columns." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjthinkvid", Comment = "In addition to consulting Online Help, please revisit Thinkific videos as needed for clarification of policies." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjtitlecenter", Comment = "Title should be centered.  See OLH Headings and Titles and OLH Margins, Indentation and Spacing." });
            // Same text as tj3todd, without a job number.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjtodd", Comment = "Todd  (Client said \"Christine and Todd is\" and then corrected to \"are\".)" });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjtrained", Comment = "Client said:  treating   NOTE - Remember to check client's word list before starting a job and again before submitting, to ensure you haven't missed anything.  Client's word list contains the phrase treating physician." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjtrumpled", Comment = "Client was mispronouncing \"trampled\" (trumpled is not a real word).  There will be minor variations in pronunciation occasionally.  We have clients with various accents.  We still type the right word, as we don't penalize the client for mispronunciations." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjttc", Comment = "See OLH Tabs, Tables, Columns." });
            // Same text as tjacronym.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjtv", Comment = "Acronyms should be typed in all caps.  See OLH Grammar, Capitalization and Punctuation." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjtype", Comment = "Type as dictated." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjvisproof", Comment = "Visually proofread all work before submitting.  This type of error will not be caught by spell-check." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjvty", Comment = "Only the first word of the complimentary close should be initial capped." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjwarre", Comment = "Client wrote Warren (it was partially cut off).  When a word is cut off, please use ****.  See PDF video in OLH Training Videos." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjwindow", Comment = "Should be one word.  Client word list spellings must be used unless client indicates otherwise.  See OLH Word Lists." });
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjwomens", Comment = "Should be singular possessive.  Use correct spelling for the context of the sentence.  See OLH Grammar, Capitalization, Punctuation." });
            // The final entry, with a curly quote-free text but an en dash after FYI, one of the
            // non-ASCII characters these strings depend on.
            comments.Add(new TrainingJobCommentModel() { Identifier = "tjwrist", Comment = "FYI – Client dictated this in plural tense.  If the dictation is not clearly articulated, please give the client the benefit of the doubt and choose the word that is grammatically correct (bilateral means both sides, so it would always be plural)." });

            // The caller receives the whole list, with every entry allocated again on each call
            // since nothing is cached here.
            return comments;
        }
    }
}

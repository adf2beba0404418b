/*
 * Gathers the enums that views, pages and the local store share, in three namespaces, and makes
 * the SqLite namespace visible in every file through a global using, with Enums aliasing
 * EvvoTia.Models. Members number from 0 in order unless a value is given, so reordering or
 * inserting members changes the stored numbers.
 */
global using EvvoTia.DataAccess.SqLite;
global using Enums = EvvoTia.Models;

// Enums the views, pages and local store share. POST bodies carry their numbers, URL paths their
// names, SQLite their numbers.
namespace EvvoTia.DataAccess.SqLite
{
    /// <summary>
    /// Queued is 0 and Completed is 3; new states go at the end so rows already in SQLite keep
    /// their meaning.
    /// </summary>
    public enum JobStatus { Queued, AssignedToTypist, AssignedToProofreader, Completed }
    public enum HistoryType { CustomerInstruction, TypistJobComments, ProofreaderJobComments }
    public enum JobFontTypeface { Arial, CourierNew, Palantino, Garamond, Calibri }
    public enum JobSubmitType { Complete, Partial, NoAudio, RejectToClient, RejectToTyping }
}

namespace EvvoTia.Models
{
    public enum TypistType { None, Typist, Trainee }
}

namespace EvvoTia
{
    public class ServiceResult
    {
        public const int Error = 0;
    }

    public enum JobStreamType { Normal, HighQuality, No_Silence, Faster_110, Faster_120, Faster_150, Faster_180, Faster_200, Slower_50, Slower_80 }
    /// <summary>
    /// Numbering starts at 1, so Caption is 1 and MeetingMaterialsConversation is 8; 0 names no
    /// member.
    /// </summary>
    public enum JobTypes { Caption = 1, SpellCheck, Proof, RtfEdit, Edit, ProofConversation, SpellCheckConversation, MeetingMaterialsConversation }
    /// <summary>
    /// Also starts at 1: Verbatim is 1 and AIEdited is 8.
    /// </summary>
    public enum JobTypeEnum { Verbatim = 1, NaturalVerbatim, Transcript, Edited, Polished, TimeInRedo, Proofread, AIEdited }
    public enum TypistEventType { AtWork, NotAtWork, OnBreak }
    public enum TicketStatus { Open, Closed }
    public enum TicketResponsibility { Customer, Typist, Staff }
    public enum CannedResponseType { None, ScheduleChangeTicket }
    public enum TrainingJobStatus { New, Started, Partial, Complete, Approved, Rejected }
    public enum TemplateActivityType { Used, Accessed }
    public enum TraineeType { OnTrainingJobs, Graduated }
    public enum NotificationType { Assignment, HelpTicket, Image, JobInstructions, NewJob, NoJob }
    /// <summary>
    /// Development aliases Dev, so both names parse to 1, but formatting 1 as a name may give
    /// either one.
    /// </summary>
    public enum EvlaLinEnvironment { Prod, Dev, Development = Dev }
    public enum PedalType { Rewind, PlayOrPause, Forward }
    public enum WordDocumentTheme { Default = 0, Black, DarkGrey }
    public enum DocumentsContainerOrientation { Vertical, Horizontal }
    public enum JobWordFormat { Docx, Rtf }
    public enum JobSource { Web, Mobile, Phone }
    public enum JobDeliveryMethod { Email, Portal }
    public enum TypistPaymentMethod { PayPal, DirectDeposit }
    public enum ApplicantDisableReason { Other }
    public enum TypistDisableReason { Other }
    public enum BackgroundCheckStatus { Pending, Passed, Failed }
    public enum ShiftClaimChangeStatus { Pending, Approved, Denied }
    /// <summary>
    /// Inside the EvvoTia namespace this enum is found before System.TimeZone, even where using
    /// System is present.
    /// </summary>
    public enum TimeZone { Eastern, Central, Mountain, Pacific, Alaska, Hawaii }
}

// Stand-in for the typist web services' data: the in-memory state the stand-in server works on,
// loaded from seed.json beside it, and the small files (docx, wav, pdf, bmp) it makes at start-up.
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace EvvoTia.Stubs.Server;

public enum JobStatus { Queued, AssignedToTypist, AssignedToProofreader, Completed }
public enum JobSubmitType { Complete, Partial, NoAudio, RejectToClient, RejectToTyping }
public enum JobStreamType { Normal, HighQuality }
public enum HistoryType { CustomerInstruction, TypistJobComments, ProofreaderJobComments }
public enum TypistType { None, Typist, Trainee }
public enum TypistEventType { AtWork, NotAtWork, OnBreak }
public enum TicketStatus { Open, Closed }
public enum TicketResponsibility { Customer, Typist, Staff }
public enum CannedResponseType { None, ScheduleChangeTicket }
public enum TrainingJobStatus { New, Started, Partial, Complete, Approved, Rejected }
public enum TemplateActivityType { Used, Accessed }
public enum TraineeType { OnTrainingJobs, Graduated }

/// <summary>Writes a stored relative address ("/files/x") as an absolute one on the requested host.</summary>
public class UrlConverter : JsonConverter<string>
{
	public static readonly AsyncLocal<string> Base = new();
	public override string? Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o) => r.GetString();
	public override void Write(Utf8JsonWriter w, string v, JsonSerializerOptions o) => w.WriteStringValue(v.StartsWith('/') ? Base.Value + v : v);
}

public class User
{
	public string FirstName { get; set; } = "";
	public string LastName { get; set; } = "";
	public string EmailAddress { get; set; } = "";
	public bool IsManageUser { get; set; }
	public DateTime? LockedDateTime { get; set; }
	public string Country { get; set; } = "US";
	public string Name => FirstName + " " + LastName;
}

public class TypistData
{
	public DateTime? WorkHistoryApprovedDate { get; set; }
}

public class Typist
{
	public int Id { get; set; }
	public User User { get; set; } = new();
	public DateTime CreatedDateTime { get; set; }
	public TypistType TypistType { get; set; }
	public int ProofCounter { get; set; }
	public int ProofingFrequency { get; set; }
	public bool CanProof { get; set; }
	public bool CanDoPartialSingleJobs { get; set; }
	public bool CanDoPartialMultiJobs { get; set; }
	public bool IsAdmin { get; set; }
	public int? TypistTierId { get; set; }
	public string? TypistTierName { get; set; }
	public decimal JobRatingAverage { get; set; }
	public TypistData? TypistData { get; set; }
	public string? TrainingJobReviewerName { get; set; }
	public DateTime LastHeartBeatDateTime { get; set; }
	public List<int> JobTypeIds { get; set; } = new();
	public bool IsScheduledToWork { get; set; }
	public List<int> LockedOutJobTypeIds { get; set; } = new();
	public TypistEventType? Status { get; set; }
	[JsonIgnore] public DateTime PreviousHeartBeatDateTime { get; set; }
}

public class Customer
{
	public int Id { get; set; }
	public string Company { get; set; } = "";
	public User User { get; set; } = new();
	public Dictionary<string, JsonElement> Preference { get; set; } = new();
	public List<string> WordList { get; set; } = new();
}

public class JobType
{
	public int Id { get; set; }
	public string Name { get; set; } = "";
	public string Description { get; set; } = "";
	public bool IsUrgentJobsAllowed { get; set; }
	public string Abbreviation { get; set; } = "";
}

public class Job
{
	public int Id { get; set; }
	public int JobTypeId { get; set; }
	public int CustomerId { get; set; }
	public JobStatus JobStatus { get; set; }
	public bool IsPartialJob { get; set; }
	public bool NeedsProofing { get; set; }
	public bool ProofingRequired { get; set; }
	public string JobIdentifier { get; set; } = "";
	public string? CustomFilename { get; set; }
	public int JobLengthInSecs { get; set; }
	public int JobLengthInPages { get; set; }
	public bool IsUrgent { get; set; }
	public bool NoAudio { get; set; }
	public DateTime CreatedDateTime { get; set; }
	[JsonConverter(typeof(UrlConverter))] public string? SourceFileUrl { get; set; }
	public string? SourceFileName { get; set; }
	public int LastAudioPositionTypedInSecs { get; set; }
	public int LastAudioPositionProofedInSecs { get; set; }
	public int? AssignedTypistId { get; set; }
	public string? AssignedTypistName { get; set; }
	public DateTime? AssignedDateTime { get; set; }
	public DateTime? CompletedDateTime { get; set; }
	public DateTime? TypistSubmittedDateTime { get; set; }
	public int? TypistId { get; set; }
	public int? ProofreaderId { get; set; }
	public int? TemplateId { get; set; }
	[JsonConverter(typeof(UrlConverter))] public string? JobDocumentUrl { get; set; }
	[JsonConverter(typeof(UrlConverter))] public string? AudioMapUrl { get; set; }
	[JsonConverter(typeof(UrlConverter))] public string? AiTranscriptUrl { get; set; }
	public Customer? Customer => State.S.Customers.Find(c => c.Id == CustomerId);
	[JsonIgnore] public bool IsQueued => AssignedTypistId == null && CompletedDateTime == null;
}

public class JobStream
{
	public int JobId { get; set; }
	[JsonConverter(typeof(UrlConverter))] public string FileUrl { get; set; } = "";
	public JobStreamType JobStreamType { get; set; }
	public int AudioLengthInSecs { get; set; }
}

public class JobPicture
{
	public int JobId { get; set; }
	public int AudioPositionInSecs { get; set; }
	public bool IsLandscape { get; set; }
	public int Index { get; set; }
	[JsonConverter(typeof(UrlConverter))] public string FileUrl { get; set; } = "";
}

public class Utterance
{
	public int JobId { get; set; }
	public string Speaker { get; set; } = "";
	public string Text { get; set; } = "";
	public int Start { get; set; }
	public int End { get; set; }
	public double Confidence { get; set; }
}

public class History
{
	public int? JobId { get; set; }
	public int? CustomerId { get; set; }
	public string? Note { get; set; }
	public string? CreatedByUserName { get; set; }
	public HistoryType HistoryType { get; set; }
	public DateTime CreatedDateTime { get; set; }
}

public class AdminSetting
{
	public int? CustomerId { get; set; }
	public string ManagementInstructions { get; set; } = "";
	public string Moniker { get; set; } = "";
}

public class Contact
{
	public int Id { get; set; }
	public int? CustomerId { get; set; }
	public string FirstName { get; set; } = "";
	public string LastName { get; set; } = "";
	public string? EmailAddress { get; set; }
	public string? Company { get; set; }
	public string? Address1 { get; set; }
	public string? City { get; set; }
	public string? State { get; set; }
	public string? Zip { get; set; }
	public string? Country { get; set; }
	public string FullName => FirstName + " " + LastName;
}

public class Template
{
	public int Id { get; set; }
	public int? CustomerId { get; set; }
	public string Description { get; set; } = "";
	public string FileName { get; set; } = "";
	[JsonConverter(typeof(UrlConverter))] public string FileUrl { get; set; } = "";
	public DateTime CreatedDateTime { get; set; }
}

public class TrainingJobTemplate
{
	public int Id { get; set; }
	public string Name { get; set; } = "";
	public string Description { get; set; } = "";
	[JsonConverter(typeof(UrlConverter))] public string FileUrl { get; set; } = "";
	public int WordCount { get; set; }
}

public class JobTemplateActivity
{
	public int Id { get; set; }
	public int TemplateId { get; set; }
	public int TypistId { get; set; }
	public int JobId { get; set; }
	public DateTime AccessedDateTime { get; set; }
	public string TypistName { get; set; } = "";
	public Template? Template => State.S.Templates.Find(t => t.Id == TemplateId);
}

public class JobRecord
{
	public int JobId { get; set; }
	public int TypistId { get; set; }
	public string TypistName { get; set; } = "";
	public JobSubmitType JobSubmitType { get; set; }
	public DateTime CreatedDateTime { get; set; }
	public DateTime JobAssignedDateTime { get; set; }
	public int LastAudioPositionTypedInSecs { get; set; }
	public int LastAudioPositionProofedInSecs { get; set; }
	public bool TypistCanProof { get; set; }
	public int TotalSubmittedWords { get; set; }
	public int TypistTierId { get; set; }
	public int ProofCounter { get; set; }
	public int ProofingFrequency { get; set; }
}

public class Rating
{
	public int Id { get; set; }
	public int TypistId { get; set; }
	public int JobId { get; set; }
	public string JobIdentifier { get; set; } = "";
	[JsonPropertyName("rating")] public int Score { get; set; }
	[JsonConverter(typeof(UrlConverter))] public string? RatingFileUrl { get; set; }
	[JsonConverter(typeof(UrlConverter))] public string? JobAudioFileUrl { get; set; }
	[JsonConverter(typeof(UrlConverter))] public string? TypedDocumentFileUrl { get; set; }
	[JsonConverter(typeof(UrlConverter))] public string? ProofedDocumentFileUrl { get; set; }
	public int? ProofreaderTypistId { get; set; }
	public string? ProofreaderName { get; set; }
	public DateTime CreatedDateTime { get; set; }
	public int JobAudioLengthInSecs { get; set; }
}

public class Broadcast
{
	public int Id { get; set; }
	public string Subject { get; set; } = "";
	public string Message { get; set; } = "";
	public bool SendToTypists { get; set; }
	public bool SendToProofreaders { get; set; }
	public bool SendToTrainees { get; set; }
	public List<int> JobTypeIds { get; set; } = new();
	public DateTime CreatedDateTime { get; set; }
}

public class IdNote
{
	public int Id { get; set; }
	public string Note { get; set; } = "";
}

public class TicketCategory
{
	public int Id { get; set; }
	public string Name { get; set; } = "";
}

public class Ticket
{
	public int Id { get; set; }
	public int TypistId { get; set; }
	public int TicketCategoryId { get; set; }
	public int TicketQueueId { get; set; }
	public int? JobId { get; set; }
	public int? TypistTrainingJobId { get; set; }
	public string Summary { get; set; } = "";
	public DateTime CreatedDateTime { get; set; }
	public DateTime? UpdatedDateTime { get; set; }
	public string? LastUpdatedByUserName { get; set; }
	public bool LastUpdatedByManageUser { get; set; }
	public string? ClaimedByUserName { get; set; }
	public TicketStatus TicketStatus { get; set; }
	public TicketResponsibility TicketResponsibility { get; set; } = TicketResponsibility.Staff;
	public CannedResponseType? TicketCannedResponseType { get; set; }
	Job? Job => State.S.Jobs.Find(j => j.Id == JobId);
	public string? TypistName => State.S.Typists.Find(t => t.Id == TypistId)?.User.Name;
	public string? TicketCategoryName => State.S.TicketCategories.Find(c => c.Id == TicketCategoryId)?.Name;
	public string? JobIdentifier => Job?.JobIdentifier;
	public JobStatus? JobStatus => Job?.JobStatus;
	public string? JobAssignedTypistName => Job?.AssignedTypistName;
	public string? TrainingJobName => State.S.TypistTrainingJobs.Find(t => t.Id == TypistTrainingJobId)?.TrainingJob?.FileName;
}

public class TicketComment
{
	public int TicketId { get; set; }
	public string Note { get; set; } = "";
	public string UserName { get; set; } = "";
	public bool IsManageUser { get; set; }
	public DateTime CreatedDateTime { get; set; }
}

public class ShiftClaimChange
{
	public int Id { get; set; }
	public int TicketId { get; set; }
	public int TypistScheduleShiftClaimId { get; set; }
	public int ShiftClaimChangeStatus { get; set; }
	public DateTime ShiftStartDateTime { get; set; }
	public DateTime ShiftEndDateTime { get; set; }
}

public class TrainingJobPicture
{
	public int Id { get; set; }
	public int TrainingJobId { get; set; }
	public int AudioPositionInSecs { get; set; }
	public bool IsLandscape { get; set; }
	public int Index { get; set; }
}

public class TrainingJob
{
	public int Id { get; set; }
	public int TrainingJobNumber { get; set; }
	public int RawAudioLength { get; set; }
	public int PagesCount { get; set; }
	public string FileName { get; set; } = "";
	public string Description { get; set; } = "";
	public string Instructions { get; set; } = "";
	[JsonConverter(typeof(UrlConverter))] public string FileUrl { get; set; } = "";
	public List<TrainingJobPicture> TrainingJobPictureSegments { get; set; } = new();
}

public class TypistTrainingJob
{
	public int Id { get; set; }
	public int TypistId { get; set; }
	public int TrainingJobId { get; set; }
	[JsonConverter(typeof(UrlConverter))] public string? DocumentUrl { get; set; }
	[JsonConverter(typeof(UrlConverter))] public string? CorrectedDocumentUrl { get; set; }
	public TrainingJobStatus TrainingJobStatus { get; set; }
	public DateTime AssignedDateTime { get; set; }
	public DateTime? TypedDateTime { get; set; }
	public DateTime? ReviewedDateTime { get; set; }
	public DateTime? UpdatedDateTime { get; set; }
	public bool OncePartial { get; set; }
	public bool IsGroupConversation { get; set; }
	public string? ReviewerName { get; set; }
	public string? CustomFileName { get; set; }
	public string? ProofComments { get; set; }
	public TrainingJob? TrainingJob => State.S.TrainingJobs.Find(t => t.Id == TrainingJobId);
	[JsonIgnore] public bool Done => TrainingJobStatus is Server.TrainingJobStatus.Complete or Server.TrainingJobStatus.Approved;
}

public class TrainingTemplateActivity
{
	public int Id { get; set; }
	public int TypistId { get; set; }
	public int TypistTrainingJobId { get; set; }
	public int? TrainingJobTemplateId { get; set; }
	public int? TemplateId { get; set; }
	public DateTime AccessedDateTime { get; set; }
	public TemplateActivityType TemplateActivityType { get; set; }
	public TrainingJobTemplate? TrainingJobTemplate => State.S.TrainingJobTemplates.Find(t => t.Id == TrainingJobTemplateId);
	public Template? Template => State.S.Templates.Find(t => t.Id == TemplateId);
}

public class Transcript
{
	public int JobId;
	public bool SpeakerLabels;
	public int Polls;
}

public class QuestionAnswer
{
	public string Question { get; set; } = "";
	public string Answer { get; set; } = "";
}

public class State
{
	public static State S = new();

	public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
	{
		Converters = { new JsonStringEnumConverter() },
		DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
	};

	public string Version { get; set; } = "";
	public Dictionary<string, string> Passwords { get; set; } = new();
	public List<Typist> Typists { get; set; } = new();
	public List<Customer> Customers { get; set; } = new();
	public List<JobType> JobTypes { get; set; } = new();
	public List<Job> Jobs { get; set; } = new();
	public List<JobStream> JobStreams { get; set; } = new();
	public List<JobPicture> JobPictures { get; set; } = new();
	public List<Utterance> Utterances { get; set; } = new();
	public List<History> Histories { get; set; } = new();
	public List<AdminSetting> AdminSettings { get; set; } = new();
	public List<Contact> Contacts { get; set; } = new();
	public List<Template> Templates { get; set; } = new();
	public List<TrainingJobTemplate> TrainingJobTemplates { get; set; } = new();
	public List<string> EvlalinWordList { get; set; } = new();
	public List<string> TrainingJobWordList { get; set; } = new();
	public List<JobTemplateActivity> JobTemplateActivities { get; set; } = new();
	public List<JobRecord> JobRecords { get; set; } = new();
	public List<Rating> Ratings { get; set; } = new();
	public List<Broadcast> Broadcasts { get; set; } = new();
	public List<IdNote> Feedbacks { get; set; } = new();
	public List<IdNote> RejectReasons { get; set; } = new();
	public List<TicketCategory> TicketCategories { get; set; } = new();
	public List<Ticket> Tickets { get; set; } = new();
	public List<TicketComment> TicketComments { get; set; } = new();
	public List<ShiftClaimChange> ShiftClaimChanges { get; set; } = new();
	public List<TrainingJob> TrainingJobs { get; set; } = new();
	public List<TypistTrainingJob> TypistTrainingJobs { get; set; } = new();
	public List<TrainingTemplateActivity> TrainingTemplateActivities { get; set; } = new();
	public List<QuestionAnswer> Chatbot { get; set; } = new();
	/// <summary>File name → what to make: paragraphs for .docx, text for .pdf, seconds for .wav, a colour for .bmp.</summary>
	public Dictionary<string, string> Files { get; set; } = new();

	[JsonIgnore] public Dictionary<string, Typist> Tokens = new();
	[JsonIgnore] public Dictionary<string, byte[]> FileBytes = new();
	[JsonIgnore] public List<object> Mails = new();
	[JsonIgnore] public Dictionary<string, Transcript> Transcripts = new();

	public static State Load(string path)
	{
		S = JsonSerializer.Deserialize<State>(File.ReadAllText(path), Json)!;
		foreach (var (name, spec) in S.Files)
		{
			S.FileBytes[name] = Path.GetExtension(name) switch
			{
				".docx" => Docx(spec.Split('\n')),
				".wav" => Wav(int.Parse(spec)),
				".pdf" => Pdf(spec),
				_ => Bmp(spec),
			};
		}
		return S;
	}

	public static int NextId<T>(List<T> list, Func<T, int> id) => list.Count == 0 ? 1 : list.Max(id) + 1;

	public Typist? Typist(int id) => Typists.Find(t => t.Id == id);
	public Job? CurrentJob(int typistId) => Jobs.Find(j => j.AssignedTypistId == typistId);

	static byte[] Docx(string[] paragraphs)
	{
		using var ms = new MemoryStream();
		using (var doc = WordprocessingDocument.Create(ms, WordprocessingDocumentType.Document))
		{
			doc.AddMainDocumentPart().Document = new W.Document(new W.Body(
				paragraphs.Select(p => new W.Paragraph(new W.Run(new W.Text(p) { Space = SpaceProcessingModeValues.Preserve })))));
		}
		return ms.ToArray();
	}

	/// <summary>A 8 kHz 16-bit mono tone of the given length, rising a note each second.</summary>
	static byte[] Wav(int seconds)
	{
		const int rate = 8000;
		int samples = rate * seconds;
		using var ms = new MemoryStream();
		using var w = new BinaryWriter(ms);
		w.Write("RIFF"u8); w.Write(36 + samples * 2); w.Write("WAVEfmt "u8);
		w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
		w.Write("data"u8); w.Write(samples * 2);
		for (int i = 0; i < samples; i++)
			w.Write((short)(8000 * Math.Sin(2 * Math.PI * (440 + 40 * (i / rate)) * i / rate)));
		w.Flush();
		return ms.ToArray();
	}

	/// <summary>A one-page PDF showing each line of the text.</summary>
	static byte[] Pdf(string text)
	{
		var lines = text.Split('\n').Select((l, i) => $"BT /F1 14 Tf 72 {720 - 20 * i} Td ({l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")}) Tj ET");
		string stream = string.Join("\n", lines);
		string[] objects =
		{
			"<< /Type /Catalog /Pages 2 0 R >>",
			"<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
			"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
			$"<< /Length {Encoding.ASCII.GetByteCount(stream)} >>\nstream\n{stream}\nendstream",
			"<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
		};
		var sb = new StringBuilder("%PDF-1.4\n");
		var offsets = new List<int>();
		for (int i = 0; i < objects.Length; i++)
		{
			offsets.Add(Encoding.ASCII.GetByteCount(sb.ToString()));
			sb.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
		}
		int xref = Encoding.ASCII.GetByteCount(sb.ToString());
		sb.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
		foreach (int o in offsets) sb.Append($"{o:D10} 00000 n \n");
		sb.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
		return Encoding.ASCII.GetBytes(sb.ToString());
	}

	/// <summary>A 64x48 picture in the given "#rrggbb" colour with a darker diagonal.</summary>
	static byte[] Bmp(string colour)
	{
		const int width = 64, height = 48, size = width * height * 3;
		byte r = Convert.ToByte(colour[1..3], 16), g = Convert.ToByte(colour[3..5], 16), b = Convert.ToByte(colour[5..7], 16);
		using var ms = new MemoryStream();
		using var w = new BinaryWriter(ms);
		w.Write("BM"u8); w.Write(54 + size); w.Write(0); w.Write(54);
		w.Write(40); w.Write(width); w.Write(height); w.Write((short)1); w.Write((short)24); w.Write(0); w.Write(size); w.Write(2835); w.Write(2835); w.Write(0); w.Write(0);
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++)
			{
				bool line = Math.Abs(x * height / width - y) < 2;
				w.Write(line ? (byte)(b / 3) : b); w.Write(line ? (byte)(g / 3) : g); w.Write(line ? (byte)(r / 3) : r);
			}
		w.Flush();
		return ms.ToArray();
	}
}

// Stand-in for the web services the program calls: the typist auth token, the typist API (/typist,
// /ticket), the update-check file, the chatbot, LanguageTool's /v2/check, AssemblyAI's
// /v2/transcript, SendGrid's /v3/mail/send, and the files the seeded data points at.
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;
using EvvoTia.Stubs.Server;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.UseUrls("http://127.0.0.1:" + (Environment.GetEnvironmentVariable("EVVOTIA_STUB_PORT") ?? "5077"));
builder.Services.ConfigureHttpJsonOptions(o =>
{
	o.SerializerOptions.Converters.Add(new JsonStringEnumConverter());
	o.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
});
var app = builder.Build();
var s = State.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
var gate = new SemaphoreSlim(1);
var contentTypes = new FileExtensionContentTypeProvider();

// One request at a time; the typist API needs a token from /identity/typist/token, and a typist id
// in the path must be the caller's own unless the caller is an admin.
app.Use(async (c, next) =>
{
	UrlConverter.Base.Value = $"{c.Request.Scheme}://{c.Request.Host}";
	string path = c.Request.Path.Value ?? "";
	if (path.StartsWith("/typist") || path.StartsWith("/ticket"))
	{
		string auth = c.Request.Headers.Authorization.ToString();
		if (!auth.StartsWith("Bearer ") || !s.Tokens.TryGetValue(auth[7..], out var me))
		{
			c.Response.StatusCode = 401;
			return;
		}
		c.Items["me"] = me;
		var m = Regex.Match(path, @"/typist/(\d+)(/|$)");
		if (m.Success && !path.EndsWith("/trainingjobcorrecteddocument"))
		{
			int id = int.Parse(m.Groups[1].Value);
			if (s.Typist(id) == null) { c.Response.StatusCode = 404; return; }
			if (id != me.Id && !me.IsAdmin) { c.Response.StatusCode = 403; return; }
		}
	}
	await gate.WaitAsync();
	try { await next(); }
	finally { gate.Release(); }
});

IResult Fail(int code, string message) => Results.Text(message, statusCode: code);
Typist Me(HttpContext c) => (Typist)c.Items["me"]!;
string Abs(string url) => url.StartsWith('/') ? UrlConverter.Base.Value + url : url;
IResult OnJob(int id, Func<Job, object?> answer) => s.CurrentJob(id) is { } job ? Results.Ok(answer(job)) : Fail(404, "No job is assigned to this typist");
bool IsName<T>(string value, out T e) where T : struct, Enum => Enum.TryParse(value, out e) && Enum.IsDefined(e) && !char.IsDigit(value[0]);

void Assign(Job job, Typist t)
{
	job.AssignedTypistId = t.Id;
	job.AssignedTypistName = t.User.Name;
	job.AssignedDateTime = DateTime.UtcNow;
	job.JobStatus = job.NeedsProofing ? JobStatus.AssignedToProofreader : JobStatus.AssignedToTypist;
	if (job.NeedsProofing) job.ProofreaderId = t.Id;
}

void Requeue(Job job)
{
	job.AssignedTypistId = null;
	job.AssignedTypistName = null;
	job.AssignedDateTime = null;
	job.JobStatus = job.CompletedDateTime == null ? JobStatus.Queued : JobStatus.Completed;
}

TrainingJob? NextTrainingJob(int typistId) => s.TrainingJobs.OrderBy(j => j.TrainingJobNumber)
	.FirstOrDefault(j => !s.TypistTrainingJobs.Any(x => x.TypistId == typistId && x.TrainingJobId == j.Id && x.Done));

// ---- auth, update check, chatbot, files
app.MapPost("/identity/typist/token", (Login login) =>
{
	var typist = s.Typists.Find(t => t.User.EmailAddress.Equals(login.Email ?? "", StringComparison.OrdinalIgnoreCase));
	if (typist == null || !s.Passwords.TryGetValue(typist.User.EmailAddress, out var password) || password != login.Password)
		return Fail(401, "Invalid email or password");
	string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
	s.Tokens[token] = typist;
	return Results.Text(token);
});

app.MapGet("/publicbinaries/CurrentBelvoViaVersion.txt", () => Results.Text(s.Version));

app.MapGet("/ragchatbot/answer", (string? question) =>
{
	var words = Words(question ?? "");
	var best = s.Chatbot.Select(qa => (qa, score: Words(qa.Question).Intersect(words).Count())).MaxBy(x => x.score);
	return Results.Text(best.score > 0 ? best.qa.Answer : "Sorry, I have no answer to that question. Please open a ticket.");
});

app.MapGet("/files/{name}", (string name) => s.FileBytes.TryGetValue(name, out var bytes)
	? Results.File(bytes, contentTypes.TryGetContentType(name, out var type) ? type : "application/octet-stream", enableRangeProcessing: true)
	: Results.NotFound());

// ---- typist API: lists that do not depend on the typist
app.MapGet("/typist/email/{email}", (string email, HttpContext c) =>
{
	var typist = s.Typists.Find(t => t.User.EmailAddress.Equals(email, StringComparison.OrdinalIgnoreCase));
	if (typist == null) return Fail(404, "No typist has this email address");
	return typist == Me(c) || Me(c).IsAdmin ? Results.Ok(typist) : Fail(403, "Another typist's record");
});
app.MapGet("/typist/evlalinwordlist", () => s.EvlalinWordList);
app.MapGet("/typist/evlalintemplates", () => s.Templates.Where(t => t.CustomerId == null));
app.MapGet("/typist/trainingjobtemplates", () => s.TrainingJobTemplates);
app.MapGet("/typist/trainingjobwordlist", () => s.TrainingJobWordList);
app.MapGet("/typist/feedbacks", () => s.Feedbacks);
app.MapGet("/typist/rejectreasons", () => s.RejectReasons);

// ---- typist API: the typist's job
var typist = app.MapGroup("/typist/{id:int}");
typist.MapGet("/schedulestatus", (int id) => new { s.Typist(id)!.IsScheduledToWork, s.Typist(id)!.LockedOutJobTypeIds });
typist.MapGet("/jobtypes", (int id) => s.JobTypes.Where(j => s.Typist(id)!.JobTypeIds.Contains(j.Id)));
typist.MapPost("/typistevent/{type}", (int id, string type) =>
{
	if (!IsName<TypistEventType>(type, out var e)) return Fail(400, "Unknown typist event " + type);
	s.Typist(id)!.Status = e;
	return Results.Ok();
});

typist.MapPost("/job/request", (int id) =>
{
	var t = s.Typist(id)!;
	if (t.TypistType != TypistType.Typist || t.User.LockedDateTime != null) return Fail(403, "This account may not take jobs");
	if (s.CurrentJob(id) != null) return Fail(409, "The typist already has a job");
	var job = s.Jobs.Where(j => j.IsQueued && t.JobTypeIds.Contains(j.JobTypeId)
			&& (!j.NeedsProofing || t.CanProof)
			&& (!j.IsPartialJob || t.CanDoPartialSingleJobs || t.CanDoPartialMultiJobs)
			&& (t.IsScheduledToWork || !t.LockedOutJobTypeIds.Contains(j.JobTypeId)))
		.OrderByDescending(j => j.IsUrgent).ThenBy(j => j.CreatedDateTime).FirstOrDefault();
	if (job == null) return Fail(404, "No job is available");
	Assign(job, t);
	return Results.Ok(job);
});

typist.MapPost("/jobid/{jobId:int}", (int id, int jobId, HttpContext c) =>
{
	if (!Me(c).IsAdmin) return Fail(403, "Only an admin may assign a job by id");
	var job = s.Jobs.Find(j => j.Id == jobId);
	if (job == null) return Fail(404, "No such job");
	if (!job.IsQueued) return Fail(409, "The job is assigned or complete");
	if (s.CurrentJob(id) != null) return Fail(409, "The typist already has a job");
	Assign(job, s.Typist(id)!);
	return Results.Ok(job);
});

typist.MapPost("/returnjob", (int id) =>
{
	var job = s.CurrentJob(id);
	if (job == null) return Fail(404, "No job is assigned to this typist");
	Requeue(job);
	return Results.Ok();
});

typist.MapGet("/job", (int id) => OnJob(id, j => j));
typist.MapGet("/jobpreference", (int id) => OnJob(id, j => j.Customer?.Preference));
typist.MapGet("/jobmanageinstructions", (int id) => OnJob(id, j => s.AdminSettings.Where(a => a.CustomerId == j.CustomerId)));
typist.MapGet("/jobhistories", (int id) => OnJob(id, j => s.Histories.Where(h => h.JobId == j.Id || (h.JobId == null && h.CustomerId == j.CustomerId))));
typist.MapGet("/jobstreams", (int id) => OnJob(id, j => s.JobStreams.Where(x => x.JobId == j.Id)));
typist.MapGet("/jobpictures", (int id) => OnJob(id, j => s.JobPictures.Where(x => x.JobId == j.Id)));
typist.MapGet("/jobusedtemplates", (int id) => OnJob(id, j => s.JobTemplateActivities.Where(x => x.JobId == j.Id && x.TypistId == id)));
typist.MapGet("/jobaddressbookcontacts", (int id) => OnJob(id, j => s.Contacts.Where(x => x.CustomerId == j.CustomerId)));
typist.MapGet("/jobtemplates", (int id) => OnJob(id, j => s.Templates.Where(x => x.CustomerId == j.CustomerId)));
typist.MapGet("/jobwordlist", (int id) => OnJob(id, j => j.Customer?.WordList));
typist.MapGet("/jobtickets", (int id) => OnJob(id, j => s.Tickets.Where(x => x.JobId == j.Id)));
typist.MapGet("/jobrecords", (int id) => OnJob(id, j => s.JobRecords.Where(x => x.JobId == j.Id)));
typist.MapGet("/jobdocument", (int id) =>
{
	var job = s.CurrentJob(id);
	if (job?.JobDocumentUrl == null) return Fail(404, "The job has no document yet");
	var by = s.Typist(job.TypistId ?? 0);
	return Results.Ok(new { JobId = job.Id, FileUrl = Abs(job.JobDocumentUrl), TypistId = by?.Id ?? 0, TypistName = by?.User.Name ?? "" });
});

typist.MapPost("/jobtemplateactivity/template/{templateId:int}", (int id, int templateId) =>
{
	var job = s.CurrentJob(id);
	if (job == null) return Fail(404, "No job is assigned to this typist");
	if (!s.Templates.Any(t => t.Id == templateId && (t.CustomerId == null || t.CustomerId == job.CustomerId))) return Fail(404, "No such template for this job");
	var activity = s.JobTemplateActivities.Find(a => a.JobId == job.Id && a.TypistId == id && a.TemplateId == templateId);
	if (activity == null)
	{
		activity = new JobTemplateActivity { Id = State.NextId(s.JobTemplateActivities, a => a.Id), TemplateId = templateId, TypistId = id, JobId = job.Id, TypistName = s.Typist(id)!.User.Name };
		s.JobTemplateActivities.Add(activity);
	}
	activity.AccessedDateTime = DateTime.UtcNow;
	return Results.Ok(activity);
});

typist.MapPost("/jobprogress/{seconds:int}", (int id, int seconds) =>
{
	var job = s.CurrentJob(id);
	if (job == null) return Fail(404, "No job is assigned to this typist");
	if (seconds < 0 || (job.JobLengthInSecs > 0 && seconds > job.JobLengthInSecs)) return Fail(400, "The position is outside the audio");
	if (job.JobStatus == JobStatus.AssignedToProofreader) job.LastAudioPositionProofedInSecs = seconds;
	else job.LastAudioPositionTypedInSecs = seconds;
	return Results.Ok();
});

app.MapPost("/typist/job/submit/v2", (JobSubmit b, HttpContext c) =>
{
	var me = Me(c);
	var job = s.Jobs.Find(j => j.Id == b.JobId);
	if (job == null) return Fail(404, "No such job");
	if (job.AssignedTypistId != me.Id) return Fail(409, "The job is not assigned to this typist");
	if (!Enum.IsDefined(b.JobSubmitType)) return Fail(400, "Unknown submit type");
	if (string.IsNullOrEmpty(b.JobFileUploadMetadata?.FileUrl)) return Fail(400, "The job document is missing");
	bool proofing = job.JobStatus == JobStatus.AssignedToProofreader;
	if (b.JobSubmitType == JobSubmitType.RejectToTyping && (!proofing || string.IsNullOrWhiteSpace(b.RejectToTypistReason)))
		return Fail(400, "Only a proofreader may reject a job to typing, and with a reason");

	var now = DateTime.UtcNow;
	s.JobRecords.Add(new JobRecord
	{
		JobId = job.Id, TypistId = me.Id, TypistName = me.User.Name, JobSubmitType = b.JobSubmitType, CreatedDateTime = now,
		JobAssignedDateTime = job.AssignedDateTime ?? now, LastAudioPositionTypedInSecs = b.LastAudioPositionTypedInSecs,
		LastAudioPositionProofedInSecs = b.LastAudioPositionProofedInSecs, TypistCanProof = me.CanProof, TotalSubmittedWords = b.WordCount,
		TypistTierId = me.TypistTierId ?? 0, ProofCounter = me.ProofCounter, ProofingFrequency = me.ProofingFrequency,
	});
	foreach (var (note, type) in new[] { (b.CommentsForProofreader, proofing ? HistoryType.ProofreaderJobComments : HistoryType.TypistJobComments), (b.RejectToTypistReason, HistoryType.ProofreaderJobComments) })
		if (!string.IsNullOrWhiteSpace(note))
			s.Histories.Add(new History { JobId = job.Id, CustomerId = job.CustomerId, Note = note, CreatedByUserName = me.User.Name, HistoryType = type, CreatedDateTime = now });
	if (proofing && b.RatingFileUploadMetadata?.FileUrl is { } ratingUrl && job.TypistId is int typedBy)
		s.Ratings.Add(new Rating
		{
			Id = State.NextId(s.Ratings, r => r.Id), TypistId = typedBy, JobId = job.Id, JobIdentifier = job.JobIdentifier, Score = b.TypistRating,
			RatingFileUrl = ratingUrl, TypedDocumentFileUrl = job.JobDocumentUrl, ProofedDocumentFileUrl = b.JobFileUploadMetadata.FileUrl,
			JobAudioFileUrl = s.JobStreams.Find(x => x.JobId == job.Id && x.JobStreamType == JobStreamType.HighQuality)?.FileUrl,
			ProofreaderTypistId = me.Id, ProofreaderName = me.User.Name, CreatedDateTime = now, JobAudioLengthInSecs = job.JobLengthInSecs,
		});

	job.JobDocumentUrl = b.JobFileUploadMetadata.FileUrl;
	job.AudioMapUrl = b.AudioMapUploadMetadata?.FileUrl ?? job.AudioMapUrl;
	job.AiTranscriptUrl = b.AiTranscriptUploadMetadata?.FileUrl ?? job.AiTranscriptUrl;
	job.CustomFilename = b.CustomFileName ?? job.CustomFilename;
	job.TypistSubmittedDateTime = now;
	if (proofing) job.LastAudioPositionProofedInSecs = b.LastAudioPositionProofedInSecs;
	else (job.TypistId, job.LastAudioPositionTypedInSecs) = (me.Id, b.LastAudioPositionTypedInSecs);

	switch (b.JobSubmitType)
	{
		case JobSubmitType.Partial:
			job.IsPartialJob = true;
			break;
		case JobSubmitType.Complete when !proofing && (b.ProofRequired || job.ProofingRequired):
			job.NeedsProofing = true;
			break;
		case JobSubmitType.RejectToTyping:
			job.NeedsProofing = false;
			break;
		default:
			(job.NeedsProofing, job.NoAudio, job.CompletedDateTime) = (false, b.JobSubmitType == JobSubmitType.NoAudio, now);
			break;
	}
	Requeue(job);
	return Results.Ok();
});

typist.MapPost("/heartbeat/v2", (int id, Heartbeat b) =>
{
	var t = s.Typist(id)!;
	(t.PreviousHeartBeatDateTime, t.LastHeartBeatDateTime) = (t.LastHeartBeatDateTime, DateTime.UtcNow);
	var pending = s.Tickets.Find(x => x.TypistId == id && x.TicketStatus == TicketStatus.Open && x.TicketResponsibility == TicketResponsibility.Typist);
	return new
	{
		CurrentJobHasBeenRequeued = b.JobId is int jobId && s.CurrentJob(id)?.Id != jobId,
		TicketPendingResponse = pending != null,
		TicketUrl = pending == null ? null : Abs($"/ticket/{pending.Id}/typist/{id}"),
	};
});

typist.MapGet("/broadcasts", (int id, bool? sinceLastHeartbeat) =>
{
	var t = s.Typist(id)!;
	var since = sinceLastHeartbeat == true ? t.PreviousHeartBeatDateTime : DateTime.MinValue;
	return s.Broadcasts.Where(x => x.CreatedDateTime > since
		&& (t.TypistType == TypistType.Trainee ? x.SendToTrainees : x.SendToTypists || (x.SendToProofreaders && t.CanProof))
		&& (x.JobTypeIds.Count == 0 || x.JobTypeIds.Intersect(t.JobTypeIds).Any()));
});

typist.MapGet("/jobs", (int id) => s.Jobs.Where(j => j.AssignedTypistId == id || s.JobRecords.Any(r => r.JobId == j.Id && r.TypistId == id))
	.OrderByDescending(j => j.CreatedDateTime).Take(20));
typist.MapGet("/activejobs", (HttpContext c) => Me(c).IsAdmin ? Results.Ok(s.Jobs.Where(j => j.CompletedDateTime == null)) : Fail(403, "Only an admin may list active jobs"));
typist.MapGet("/rating/job/{jobId:int}", (int jobId) => s.Ratings.FindLast(r => r.JobId == jobId) is { } r ? Results.Ok(r) : Fail(404, "The job has no rating"));

// ---- training jobs
typist.MapGet("/trainingjobs", () => s.TrainingJobs.OrderBy(j => j.TrainingJobNumber));
typist.MapGet("/trainingjob", (int id) => NextTrainingJob(id) is { } next ? Results.Ok(next) : Fail(404, "All training jobs are done"));
typist.MapGet("/typisttrainingjobs", (int id) => s.TypistTrainingJobs.Where(x => x.TypistId == id));
typist.MapGet("/trainingjob/{typistTrainingJobId:int}", (int id, int typistTrainingJobId) =>
	s.TypistTrainingJobs.Find(x => x.Id == typistTrainingJobId && x.TypistId == id) is { } ttj ? Results.Ok(ttj) : Fail(404, "No such training job for this typist"));
typist.MapGet("/typisttrainingjob/{typistTrainingJobId:int}/templateactivities", (int id, int typistTrainingJobId) =>
	s.TrainingTemplateActivities.Where(a => a.TypistId == id && a.TypistTrainingJobId == typistTrainingJobId));

typist.MapGet("/trainingjob/{trainingJobId:int}/start", (int id, int trainingJobId) =>
{
	var t = s.Typist(id)!;
	if (!s.TrainingJobs.Any(j => j.Id == trainingJobId)) return Fail(404, "No such training job");
	if (t.TypistType == TypistType.Trainee && NextTrainingJob(id)?.Id != trainingJobId) return Fail(409, "This is not the trainee's next training job");
	var ttj = s.TypistTrainingJobs.FindLast(x => x.TypistId == id && x.TrainingJobId == trainingJobId && !x.Done);
	if (ttj == null)
	{
		ttj = new TypistTrainingJob { Id = State.NextId(s.TypistTrainingJobs, x => x.Id), TypistId = id, TrainingJobId = trainingJobId, AssignedDateTime = DateTime.UtcNow, TrainingJobStatus = TrainingJobStatus.Started };
		s.TypistTrainingJobs.Add(ttj);
	}
	return Results.Ok(ttj);
});

typist.MapPost("/trainingjob/v2", (int id, TrainingSubmit b) =>
{
	var ttj = s.TypistTrainingJobs.Find(x => x.Id == b.TypistTrainingJobId && x.TypistId == id);
	if (ttj == null) return Fail(404, "No such training job for this typist");
	if (ttj.Done) return Fail(409, "The training job was already submitted");
	if (b.JobSubmitType is not (JobSubmitType.Complete or JobSubmitType.Partial)) return Fail(400, "A training job is submitted complete or partial");
	if (string.IsNullOrEmpty(b.FileUploadMetadata?.FileUrl)) return Fail(400, "The document is missing");
	var now = DateTime.UtcNow;
	ttj.DocumentUrl = b.FileUploadMetadata.FileUrl;
	ttj.TrainingJobStatus = b.JobSubmitType == JobSubmitType.Complete ? TrainingJobStatus.Complete : TrainingJobStatus.Partial;
	ttj.OncePartial |= b.JobSubmitType == JobSubmitType.Partial;
	(ttj.TypedDateTime, ttj.UpdatedDateTime, ttj.IsGroupConversation, ttj.CustomFileName, ttj.ProofComments) = (now, now, b.IsGroupConversation, b.CustomFileName, b.ProofComments);
	foreach (var (templateId, trainingTemplateId) in (b.JobTemplateIdsUsed ?? new()).Select(x => ((int?)x, (int?)null)).Concat((b.TrainingJobTemplateIdsUsed ?? new()).Select(x => ((int?)null, (int?)x))))
		s.TrainingTemplateActivities.Add(new TrainingTemplateActivity
		{
			Id = State.NextId(s.TrainingTemplateActivities, a => a.Id), TypistId = id, TypistTrainingJobId = ttj.Id, TemplateId = templateId,
			TrainingJobTemplateId = trainingTemplateId, AccessedDateTime = now, TemplateActivityType = TemplateActivityType.Used,
		});
	return Results.Ok();
});

typist.MapPost("/trainingjobtemplateactivity/typisttrainingjob/{typistTrainingJobId:int}", (int id, int typistTrainingJobId, ActivityCreate b) =>
{
	if (!s.TypistTrainingJobs.Any(x => x.Id == typistTrainingJobId && x.TypistId == id)) return Fail(404, "No such training job for this typist");
	bool known = b.TemplateId is int t ? b.TrainingJobTemplateId == null && s.Templates.Any(x => x.Id == t)
		: b.TrainingJobTemplateId is int tt && s.TrainingJobTemplates.Any(x => x.Id == tt);
	if (!known) return Fail(400, "Name one known template or training job template");
	var activity = new TrainingTemplateActivity
	{
		Id = State.NextId(s.TrainingTemplateActivities, a => a.Id), TypistId = id, TypistTrainingJobId = typistTrainingJobId, TemplateId = b.TemplateId,
		TrainingJobTemplateId = b.TrainingJobTemplateId, AccessedDateTime = DateTime.UtcNow, TemplateActivityType = TemplateActivityType.Accessed,
	};
	s.TrainingTemplateActivities.Add(activity);
	return Results.Ok(activity);
});

// ---- training review (admins)
app.MapGet("/typist/trainees/{traineeType}", (string traineeType, HttpContext c) =>
{
	if (!Me(c).IsAdmin) return Fail(403, "Only an admin may list trainees");
	if (!IsName<TraineeType>(traineeType, out var type)) return Fail(400, "Unknown trainee type " + traineeType);
	return Results.Ok(s.Typists.Where(t => t.TypistType == TypistType.Trainee && (type == TraineeType.Graduated) == s.TrainingJobs.All(j =>
		s.TypistTrainingJobs.Any(x => x.TypistId == t.Id && x.TrainingJobId == j.Id && x.TrainingJobStatus == TrainingJobStatus.Approved))));
});

app.MapPost("/typist/typisttrainingjobs", (List<int> typistIds, HttpContext c) =>
	Me(c).IsAdmin ? Results.Ok(s.TypistTrainingJobs.Where(x => typistIds.Contains(x.TypistId))) : Fail(403, "Only an admin may list trainees' training jobs"));

typist.MapPost("/claimtrainingjobs", (int id, HttpContext c) =>
{
	var trainee = s.Typist(id)!;
	if (!Me(c).IsAdmin) return Fail(403, "Only an admin may claim a trainee");
	if (trainee.TypistType != TypistType.Trainee) return Fail(400, "Not a trainee");
	if (trainee.TrainingJobReviewerName != null && trainee.TrainingJobReviewerName != Me(c).User.Name) return Fail(409, "Already claimed by " + trainee.TrainingJobReviewerName);
	trainee.TrainingJobReviewerName = Me(c).User.Name;
	return Results.Ok();
});

typist.MapPost("/releasetrainingjobsclaim", (int id, HttpContext c) =>
{
	var trainee = s.Typist(id)!;
	if (!Me(c).IsAdmin) return Fail(403, "Only an admin may release a claim");
	if (trainee.TrainingJobReviewerName != Me(c).User.Name) return Fail(409, "The trainee is not claimed by this reviewer");
	trainee.TrainingJobReviewerName = null;
	return Results.Ok();
});

app.MapPut("/typist/typisttrainingjob/{typistTrainingJobId:int}/status/{status}", (int typistTrainingJobId, string status, HttpContext c) =>
{
	if (!Me(c).IsAdmin) return Fail(403, "Only an admin may review training jobs");
	var ttj = s.TypistTrainingJobs.Find(x => x.Id == typistTrainingJobId);
	if (ttj == null) return Fail(404, "No such training job");
	if (!IsName<TrainingJobStatus>(status, out var e) || e is not (TrainingJobStatus.Approved or TrainingJobStatus.Rejected)) return Fail(400, "A review approves or rejects");
	if (ttj.TrainingJobStatus != TrainingJobStatus.Complete) return Fail(409, "Only a submitted training job can be reviewed");
	(ttj.TrainingJobStatus, ttj.ReviewedDateTime, ttj.UpdatedDateTime, ttj.ReviewerName) = (e, DateTime.UtcNow, DateTime.UtcNow, Me(c).User.Name);
	return Results.Ok();
});

// The id in this path is the typist training job's, not a typist's.
typist.MapPost("/trainingjobcorrecteddocument", (int id, Upload b, HttpContext c) =>
{
	if (!Me(c).IsAdmin) return Fail(403, "Only an admin may upload a correction");
	var ttj = s.TypistTrainingJobs.Find(x => x.Id == id);
	if (ttj == null) return Fail(404, "No such training job");
	if (string.IsNullOrEmpty(b.FileUrl)) return Fail(400, "The document is missing");
	(ttj.CorrectedDocumentUrl, ttj.ReviewedDateTime, ttj.ReviewerName) = (b.FileUrl, DateTime.UtcNow, Me(c).User.Name);
	return Results.Ok();
});

// ---- tickets
app.MapGet("/ticket/categories", () => s.TicketCategories);
Ticket? OwnTicket(int ticketId, int id) => s.Tickets.Find(x => x.Id == ticketId && x.TypistId == id);

app.MapPost("/ticket/typist/{id:int}", (int id, TicketCreate b) =>
{
	if (!s.TicketCategories.Any(x => x.Id == b.TicketCategoryId)) return Fail(400, "Unknown ticket category");
	if (string.IsNullOrWhiteSpace(b.Summary) || string.IsNullOrWhiteSpace(b.Description)) return Fail(400, "A ticket needs a summary and a description");
	var t = s.Typist(id)!;
	var now = DateTime.UtcNow;
	var ticket = new Ticket
	{
		Id = State.NextId(s.Tickets, x => x.Id), TypistId = id, TicketCategoryId = b.TicketCategoryId, TicketQueueId = b.TicketCategoryId,
		Summary = b.Summary, CreatedDateTime = now, UpdatedDateTime = now, LastUpdatedByUserName = t.User.Name, TicketStatus = TicketStatus.Open,
	};
	if (b.JobId is int jobId)
	{
		// The ticket page sends a typist training job's id in JobId as well.
		if (s.Jobs.Any(j => j.Id == jobId)) ticket.JobId = jobId;
		else if (s.TypistTrainingJobs.Any(x => x.Id == jobId && x.TypistId == id)) ticket.TypistTrainingJobId = jobId;
		else return Fail(400, "Unknown job");
	}
	s.Tickets.Add(ticket);
	s.TicketComments.Add(new TicketComment { TicketId = ticket.Id, Note = b.Description, UserName = t.User.Name, CreatedDateTime = now });
	return Results.Ok(ticket);
});

app.MapGet("/ticket/typist/{id:int}/open", (int id) => s.Tickets.Where(x => x.TypistId == id && x.TicketStatus == TicketStatus.Open).OrderByDescending(x => x.UpdatedDateTime));
app.MapGet("/ticket/typist/{id:int}/closed", (int id) => s.Tickets.Where(x => x.TypistId == id && x.TicketStatus == TicketStatus.Closed).OrderByDescending(x => x.UpdatedDateTime));
app.MapGet("/ticket/{ticketId:int}/comments/typist/{id:int}", (int ticketId, int id) =>
	OwnTicket(ticketId, id) is { } t ? Results.Ok(s.TicketComments.Where(x => x.TicketId == t.Id).OrderBy(x => x.CreatedDateTime)) : Fail(404, "No such ticket"));
app.MapGet("/ticket/{ticketId:int}/shiftclaimchanges", (int ticketId, HttpContext c) =>
	OwnTicket(ticketId, Me(c).Id) is { } t ? Results.Ok(s.ShiftClaimChanges.Where(x => x.TicketId == t.Id)) : Fail(404, "No such ticket"));

app.MapPost("/ticket/{ticketId:int}/typist/{id:int}", (int ticketId, int id, [FromBody] string? comment) =>
{
	var ticket = OwnTicket(ticketId, id);
	if (ticket == null) return Fail(404, "No such ticket");
	if (ticket.TicketStatus == TicketStatus.Closed) return Fail(409, "The ticket is closed");
	if (string.IsNullOrWhiteSpace(comment)) return Fail(400, "The comment is empty");
	var name = s.Typist(id)!.User.Name;
	s.TicketComments.Add(new TicketComment { TicketId = ticketId, Note = comment, UserName = name, CreatedDateTime = DateTime.UtcNow });
	(ticket.UpdatedDateTime, ticket.LastUpdatedByUserName, ticket.LastUpdatedByManageUser, ticket.TicketResponsibility) = (DateTime.UtcNow, name, false, TicketResponsibility.Staff);
	return Results.Ok();
});

app.MapPut("/ticket/{ticketId:int}/typist/{id:int}/status/{status}", (int ticketId, int id, string status) =>
{
	var ticket = OwnTicket(ticketId, id);
	if (ticket == null) return Fail(404, "No such ticket");
	if (!IsName<TicketStatus>(status, out var e)) return Fail(400, "Unknown ticket status " + status);
	(ticket.TicketStatus, ticket.UpdatedDateTime, ticket.LastUpdatedByUserName, ticket.LastUpdatedByManageUser) = (e, DateTime.UtcNow, s.Typist(id)!.User.Name, false);
	return Results.Ok();
});

app.MapPost("/ticket/{ticketId:int}/typist/{id:int}/clear", (int ticketId, int id) =>
{
	var ticket = OwnTicket(ticketId, id);
	if (ticket == null) return Fail(404, "No such ticket");
	ticket.TicketResponsibility = TicketResponsibility.Staff;
	return Results.Ok();
});

// ---- LanguageTool
app.MapPost("/v2/check", async (HttpRequest r) =>
{
	if (!r.HasFormContentType) return Fail(400, "Expected form data");
	var form = await r.ReadFormAsync();
	string text = form["text"].ToString();
	if (text.Length == 0 || string.IsNullOrEmpty(form["language"])) return Fail(400, "Missing 'text' or 'language' parameter");
	if (!string.IsNullOrEmpty(form["apiKey"]) && string.IsNullOrEmpty(form["username"])) return Fail(400, "'apiKey' needs 'username'");
	bool incomplete = text.Length > LanguageCheck.MaxLength;
	if (incomplete && form["allowIncompleteResults"] != "true") return Fail(413, "Text exceeds the limit of " + LanguageCheck.MaxLength + " characters");
	// Real LanguageTool runs a large set of grammar and spelling rules and returns further fields,
	// such as the matched rule, the sentence and top-level software and language objects; here the
	// matches come only from the three checks in LanguageCheck and carry only a message, offset,
	// length, replacements and context.
	return Results.Ok(new { warnings = new { incompleteResults = incomplete }, matches = LanguageCheck.Check(incomplete ? text[..LanguageCheck.MaxLength] : text) });
});

// ---- AssemblyAI: speaker utterances of the seeded job that owns the audio address
app.MapPost("/v2/transcript", (HttpRequest r, TranscriptRequest b) =>
{
	// Any non-empty Authorization header is accepted here, whereas AssemblyAI rejects a key it
	// does not know.
	if (string.IsNullOrEmpty(r.Headers.Authorization)) return Results.Json(new { error = "Authentication error, API token missing/invalid" }, statusCode: 401);
	if (!Uri.TryCreate(b.audio_url, UriKind.Absolute, out var audio)) return Results.Json(new { error = "audio_url is not a valid URL" }, statusCode: 400);
	string id = Guid.NewGuid().ToString();
	// Nothing is downloaded or transcribed, unlike AssemblyAI. Only the path of audio_url is
	// matched against the seeded job streams' FileUrl values, so an address whose path matches no
	// stream gives JobId 0.
	s.Transcripts[id] = new Transcript { JobId = s.JobStreams.Find(x => x.FileUrl == audio.AbsolutePath)?.JobId ?? 0, SpeakerLabels = b.speaker_labels };
	return Results.Ok(new { id, status = "queued", b.audio_url, b.speaker_labels });
});

app.MapGet("/v2/transcript/{id}", (HttpRequest r, string id) =>
{
	if (string.IsNullOrEmpty(r.Headers.Authorization)) return Results.Json(new { error = "Authentication error, API token missing/invalid" }, statusCode: 401);
	if (!s.Transcripts.TryGetValue(id, out var t)) return Results.Json(new { error = "Transcript not found" }, statusCode: 404);
	var utterances = s.Utterances.Where(u => u.JobId == t.JobId).OrderBy(u => u.Start).ToList();
	if (utterances.Count == 0) return Results.Ok(new { id, status = "error", error = "The audio has no speech or could not be read" });
	// The status here depends only on the poll count: the first poll answers processing and every
	// later one answers completed. AssemblyAI's status follows the real transcription, and its
	// completed transcript carries more fields, such as words, confidence and audio duration.
	if (t.Polls++ == 0) return Results.Ok(new { id, status = "processing" });
	return Results.Ok(new { id, status = "completed", text = string.Join(" ", utterances.Select(u => u.Text)), utterances = t.SpeakerLabels ? utterances : null });
});

// ---- SendGrid: checks and keeps the mail; GET lists the kept mails
app.MapPost("/v3/mail/send", (HttpRequest r, JsonElement mail) =>
{
	string auth = r.Headers.Authorization.ToString();
	// Any Bearer header with at least one character after the prefix passes here, whereas SendGrid
	// checks the API key itself.
	if (!auth.StartsWith("Bearer ") || auth.Length <= 7) return Results.Json(new { errors = new[] { new { message = "The provided authorization grant is invalid, expired, or revoked" } } }, statusCode: 401);
	static bool Has(JsonElement e, string name, out JsonElement v)
	{
		v = default;
		return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v);
	}
	static bool NonEmpty(JsonElement e, string name) => Has(e, name, out var v) && v.ValueKind == JsonValueKind.String && v.GetString()!.Length > 0;
	static bool Items(JsonElement e, string name, Func<JsonElement, bool> item) => Has(e, name, out var v) && v.ValueKind == JsonValueKind.Array && v.GetArrayLength() > 0 && v.EnumerateArray().All(item);
	var errors = new List<object>();
	if (!(Has(mail, "from", out var from) && NonEmpty(from, "email"))) errors.Add(new { message = "The from email is required", field = "from.email" });
	if (!Items(mail, "personalizations", p => Items(p, "to", to => NonEmpty(to, "email")))) errors.Add(new { message = "Each personalization needs a to address", field = "personalizations.to" });
	if (!Items(mail, "content", c => NonEmpty(c, "type") && NonEmpty(c, "value"))) errors.Add(new { message = "The content needs a type and a value", field = "content" });
	if (errors.Count > 0) return Results.Json(new { errors }, statusCode: 400);
	// The accepted mail is only copied into the state list and is never delivered, although the
	// 202 status matches the one SendGrid gives when it queues a message.
	s.Mails.Add(mail.Clone());
	return Results.StatusCode(202);
});
// SendGrid's mail send endpoint takes only POST. This GET returns every mail kept since start-up.
app.MapGet("/v3/mail/send", () => s.Mails);

app.Run();

static HashSet<string> Words(string text) => Regex.Matches(text.ToLowerInvariant(), "[a-z0-9]+").Select(m => m.Value)
	.Where(w => w.Length > 3 && w is not ("what" or "when" or "where" or "which" or "does" or "have" or "with" or "this" or "that" or "from" or "your")).ToHashSet();

record Login(string? Email, string? Password);
record Upload(string? FileUrl, string? FileName);
record JobSubmit(int JobId, JobSubmitType JobSubmitType, int WordCount, int LastAudioPositionTypedInSecs, int LastAudioPositionProofedInSecs, bool ProofRequired,
	string? CommentsForProofreader, string? RejectToTypistReason, string? CustomFileName, Upload? JobFileUploadMetadata, Upload? RatingFileUploadMetadata,
	Upload? AudioMapUploadMetadata, Upload? AiTranscriptUploadMetadata, int TypistRating, string? BelvoViaVersion);
record TrainingSubmit(int TypistTrainingJobId, JobSubmitType JobSubmitType, List<int>? JobTemplateIdsUsed, List<int>? TrainingJobTemplateIdsUsed,
	bool IsGroupConversation, string? CustomFileName, Upload? FileUploadMetadata, string? ProofComments);
record Heartbeat(int AudioPercentage, int? JobId, int? TypistTrainingJobId, string? BelvoViaVersion);
record TicketCreate(int TicketCategoryId, int? JobId, string? Summary, string? Description, string? JobIdentifier);
record ActivityCreate(int? TrainingJobTemplateId, int? TemplateId);
record TranscriptRequest(string? audio_url, bool speaker_labels);

/// <summary>LanguageTool's checks, a few of them: a repeated word, "a" before a vowel, and a list of
/// common misspellings.</summary>
static class LanguageCheck
{
	public const int MaxLength = 20000;

	static readonly Dictionary<string, string> Misspellings = new()
	{
		["teh"] = "the", ["recieve"] = "receive", ["recieved"] = "received", ["seperate"] = "separate", ["occured"] = "occurred", ["definately"] = "definitely",
		["untill"] = "until", ["wich"] = "which", ["adress"] = "address", ["accomodate"] = "accommodate", ["goverment"] = "government",
		["tommorow"] = "tomorrow", ["beleive"] = "believe", ["alot"] = "a lot", ["thier"] = "their", ["wierd"] = "weird",
	};

	public static List<object> Check(string text)
	{
		var matches = new List<(int Offset, object Match)>();
		void Add(int offset, int length, string message, string replacement)
		{
			int start = Math.Max(0, offset - 40), end = Math.Min(text.Length, offset + length + 40);
			matches.Add((offset, new
			{
				message, offset, length,
				replacements = new[] { new { value = replacement } },
				context = new { text = text[start..end], offset = offset - start, length },
			}));
		}
		foreach (Match m in Regex.Matches(text, @"\b(\w+)\s+\1\b", RegexOptions.IgnoreCase))
			Add(m.Index, m.Length, "Possible typo: you repeated a word.", m.Groups[1].Value);
		foreach (Match m in Regex.Matches(text, @"\b([Aa])\s+(?!(?:uni|use|one|eu))[aeiouAEIOU]\w*"))
			Add(m.Index, 1, "Use \"an\" instead of \"a\" if the following word starts with a vowel sound.", m.Value[0] == 'A' ? "An" : "an");
		foreach (Match m in Regex.Matches(text, @"\b[A-Za-z]+\b"))
			if (Misspellings.TryGetValue(m.Value.ToLowerInvariant(), out var right))
				Add(m.Index, m.Length, "Ensure spelling is correct", char.IsUpper(m.Value[0]) ? char.ToUpper(right[0]) + right[1..] : right);
		return matches.OrderBy(x => x.Offset).Select(x => x.Match).ToList();
	}
}

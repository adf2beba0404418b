using EvvoTia.DataAccess.SqLite;
using EvvoTia.Models;
using EvvoTia.Services;
using EvvoTia.Utils;
using EvvoTia.ViewModels;

namespace EvvoTia.Tests
{
    // Through the program's ApiService against the stand-in server that build/test.sh starts
    // (stubs/services.sh), whose addresses come from stubs/services.env and whose typists come
    // from stubs/Server/seed.json.
    public class ApiServiceTests
    {
        static async Task<ApiService> LogIn(string email, string password)
        {
            var api = new ApiService();
            Assert.NotNull(await api.GetAuthToken(email, password, EvlaLinEnvironment.Prod));
            Assert.NotNull(await api.GetTypistByEmail(email));
            return api;
        }

        [Fact]
        public async Task Login_fetches_the_typist_and_a_wrong_password_gets_no_token()
        {
            var api = new ApiService();
            Assert.NotNull(await api.GetAuthToken("typist@evvotia.test", "Typist#1", EvlaLinEnvironment.Prod));
            var typist = await api.GetTypistByEmail("typist@evvotia.test");
            Assert.Equal(TypistType.Typist, typist.TypistType);
            Assert.Equal("Tina", typist.User.FirstName);
            Assert.NotNull((await (await LogIn("locked@evvotia.test", "Locked#1")).GetTypistByEmail("locked@evvotia.test")).User.LockedDateTime);

            Assert.Null(await new ApiService().GetAuthToken("typist@evvotia.test", "wrong", EvlaLinEnvironment.Prod));
        }

        [Fact]
        public async Task A_call_without_a_valid_token_is_refused()
        {
            string url = Environment.GetEnvironmentVariable("EVVOTIA_TYPIST_API_URL") + "/typist/email/typist@evvotia.test";
            Assert.Null(await HttpHelper.Get<TypistFullViewModel>(new HttpClient(), url));
            var forged = new HttpClient();
            forged.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", "forged");
            Assert.Null(await HttpHelper.Get<TypistFullViewModel>(forged, url));
        }

        [Fact]
        public async Task A_requested_job_is_the_current_job_until_it_is_returned()
        {
            var api = await LogIn("typist@evvotia.test", "Typist#1");
            Assert.Equal(1, (await api.RequestJob()).Result);
            var job = await api.GetCurrentlyAssignedJob();
            Assert.Equal(JobStatus.AssignedToTypist, job.JobStatus);
            Assert.NotEmpty(await api.GetJobStreams());
            // One job at a time.
            Assert.Equal(ServiceResult.Error, (await api.RequestJob()).Result);

            Assert.Equal(1, (await api.ReturnCurrentlyAssignedJob()).Result);
            Assert.Null(await api.GetCurrentlyAssignedJob());
            Assert.Equal(ServiceResult.Error, (await api.ReturnCurrentlyAssignedJob()).Result);
        }

        [Fact]
        public async Task A_submitted_job_is_complete_and_no_longer_the_typists()
        {
            var api = await LogIn("admin@evvotia.test", "Admin#1");
            Assert.Equal(1, (await api.RequestJob()).Result);
            var job = await api.GetCurrentlyAssignedJob();
            var submit = new JobSubmitViewModel { JobId = job.Id, JobSubmitType = JobSubmitType.Complete, WordCount = 12 };
            // Without the uploaded document the submission is refused and the job stays.
            Assert.Equal(ServiceResult.Error, (await api.SubmitJob(submit)).Result);
            Assert.Equal(job.Id, (await api.GetCurrentlyAssignedJob()).Id);

            submit.JobFileUploadMetadata = new FileUploadMetadata { FileUrl = "http://127.0.0.1:10000/devstoreaccount1/jobs/" + job.JobIdentifier + ".docx", FileName = job.JobIdentifier + ".docx" };
            Assert.Equal(1, (await api.SubmitJob(submit)).Result);
            Assert.Null(await api.GetCurrentlyAssignedJob());
            Assert.Equal(JobStatus.Completed, (await api.GetRecentJobs()).Single(j => j.Id == job.Id).JobStatus);
        }

        [Fact]
        public async Task A_created_ticket_is_open_and_takes_comments()
        {
            var api = await LogIn("typist@evvotia.test", "Typist#1");
            string summary = "Audio skips " + Guid.NewGuid().ToString("N");
            var created = await api.CreateTicket(new TicketCreateViewModel { TicketCategoryId = 1, Summary = summary, Description = "The audio skips at 0:03." });
            Assert.Equal(1, created.Result);
            var ticket = (await api.GetOpenTickets()).Single(t => t.Summary == summary);

            Assert.Equal(1, (await api.AddCommentToTicket(ticket.Id, "It happens on every job.")).Result);
            var comments = await api.GetTicketComments(ticket.Id);
            Assert.Equal(new[] { "The audio skips at 0:03.", "It happens on every job." }, comments.Select(c => c.Note));
            Assert.Equal(ServiceResult.Error, (await api.CreateTicket(new TicketCreateViewModel { TicketCategoryId = 1, Summary = "No description" })).Result);
        }

        [Fact]
        public async Task A_trainee_starts_only_the_next_training_job()
        {
            var api = await LogIn("trainee@evvotia.test", "Trainee#1");
            var next = await api.GetNextTrainingJob();
            Assert.Equal(2, next.TrainingJobNumber);
            var started = await api.StartTypistTrainingJob(next.Id);
            Assert.Equal(next.Id, started.TrainingJob.Id);
            Assert.False(string.IsNullOrEmpty(started.DocumentUrl));

            var later = (await api.GetTrainingJobs()).Single(j => j.TrainingJobNumber == 3);
            Assert.Null(await api.StartTypistTrainingJob(later.Id));
        }
    }
}

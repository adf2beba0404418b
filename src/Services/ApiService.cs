/*
 * Wraps a typist-facing HTTP API. It logs in with an email and password to get a bearer token,
 * then builds endpoint URLs from the base URL chosen at login and the stored typist id, and sends
 * GET, POST and PUT calls through HttpHelper. Calls must come in order: GetAuthToken first,
 * because it sets the base URLs and the token that every authenticated call reads, then
 * GetTypistByEmail, which stores the typist id that most paths embed. Before each authenticated
 * request, RefreshToken logs in again when the token is near expiry, and the current token is then
 * stamped onto the shared client. Most list getters turn a null result into an empty list.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using EvvoTia.Models;
using EvvoTia.Utils;
using EvvoTia.ViewModels;

namespace EvvoTia.Services
{
    /// <summary>
    /// State set by the login and typist lookups lives on the instance, so later calls work only on
    /// the same instance that made those calls.
    /// </summary>
    public class ApiService
    {
        /// <summary>
        /// Carries the login and all API calls; its default Authorization header is overwritten
        /// with the current token before each authenticated request.
        /// </summary>
        private HttpClient _httpClient;
        /// <summary>
        /// Used only for the chatbot question and never given the bearer header, so chatbot
        /// requests go out without the typist token.
        /// </summary>
        private readonly HttpClient _chatBotHttpClient = new HttpClient();

        /// <summary>
        /// Both base URLs stay empty until GetAuthToken runs, so any endpoint URL built before
        /// login has no host.
        /// </summary>
        private string _authApiServiceUrl = "";
        private string _typistApiServiceUrl = "";

        /// <summary>
        /// Token plus a locally computed expiry time; null until the first successful login, and a
        /// failed later login leaves the previous value in place.
        /// </summary>
        private AuthToken _authToken;
        /// <summary>
        /// Defaults to 0 and is set only by GetTypistByEmail; until then, paths that embed it name
        /// typist 0.
        /// </summary>
        private int _typistId;
        /// <summary>
        /// Kept after a successful login so RefreshToken can log in again without asking the user.
        /// </summary>
        private string _email;
        private string _password;
        /// <summary>
        /// Remembered so that a renewal logs in against the same environment's URLs.
        /// </summary>
        private EvlaLinEnvironment _environment;

        public ApiService()
        {
            _httpClient = new HttpClient();
        }

        /// <summary>
        /// Picks the base URLs for the environment and posts the credentials. On success it stores
        /// the credentials and a token stamped to expire one hour from now. It returns null on an
        /// error result or an empty payload. RefreshToken also calls this method, so it runs both
        /// at sign-in and on every renewal.
        /// </summary>
        public async Task<AuthToken> GetAuthToken(string email, string password, EvlaLinEnvironment environment)
        {
            _environment = environment;

            // Only Development selects the dev variables; any other value takes the production
            // branch. A set environment variable overrides the built-in default URL.
            if (environment == EvlaLinEnvironment.Development)
            {
                _authApiServiceUrl = Environment.GetEnvironmentVariable("EVVOTIA_AUTH_DEV_URL") ?? "https://auth-dev.transcribe.example";
                _typistApiServiceUrl = Environment.GetEnvironmentVariable("EVVOTIA_TYPIST_API_DEV_URL") ?? "https://typist-api-dev.transcribe.example";
            }
            else
            {
                _authApiServiceUrl = Environment.GetEnvironmentVariable("EVVOTIA_AUTH_URL") ?? "https://auth.transcribe.example";
                _typistApiServiceUrl = Environment.GetEnvironmentVariable("EVVOTIA_TYPIST_API_URL") ?? "https://typist-api.transcribe.example";
            }
            
            // The property names come from the parameter names, so the body carries fields named
            // email and password.
            var loginInfo = new
            {
                email,
                password
            };

            // The login goes straight to HttpHelper instead of through HttpPost. HttpPost would
            // first call RefreshToken, which reads _authToken and calls back into this method.
            var serviceResponse = await HttpHelper.Post(_httpClient, _authApiServiceUrl + "/identity/typist/token", loginInfo);

            // The payload is taken as the raw token string, so an empty payload counts as a
            // failure, just like an error result.
            if (serviceResponse.Result == ServiceResult.Error || string.IsNullOrEmpty(serviceResponse.Payload))
            {
                return null; 
            }

            // Credentials are saved only after a successful login, so a failed attempt does not
            // overwrite the pair used for renewal.
            _email = email;
            _password = password;

            // Expiry is computed locally, not read from the response: a token fetched at time T is
            // treated as valid until T plus 3600 seconds, one hour.
            _authToken = new AuthToken
            {
                Token = serviceResponse.Payload,
                ExpirationDateTime = DateTime.Now.AddSeconds(3600)
            };

            return _authToken;
        }

        /// <summary>
        /// Besides returning the typist, this records its Id, which every method that uses
        /// _typistId depends on. A null result leaves the previous id unchanged.
        /// </summary>
        public async Task<TypistFullViewModel> GetTypistByEmail(string email)
        {
            string url = _typistApiServiceUrl + "/typist/email/" + email;
            var result = await HttpGet<TypistFullViewModel>(url);

            if (result != null) 
            { 
                _typistId = result.Id; 
            }

            return result;
        }

        /// <summary>
        /// A null from HttpGet, whatever caused it, comes back as an empty list; most list getters
        /// below follow the same pattern.
        /// </summary>
        public async Task<List<TrainingJobFullViewModel>> GetTrainingJobs()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/trainingjobs";
            var result = await HttpGet<List<TrainingJobFullViewModel>>(url);

            if (result == null) { return new List<TrainingJobFullViewModel>(); }

            return result;
        }

        /// <summary>
        /// Starting a training job is a GET on this path; the result passes through unchanged, so
        /// null reaches the caller.
        /// </summary>
        public async Task<TypistTrainingJobFullViewModel> StartTypistTrainingJob(int trainingJobId)
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/trainingjob/{trainingJobId}/start";
            return await HttpGet<TypistTrainingJobFullViewModel>(url);
        }

        public async Task<List<string>> GetEvlalinWordList()
        {
            string url = _typistApiServiceUrl + "/typist/evlalinwordlist";
            var result = await HttpGet<List<string>>(url);

            if (result == null) { return new List<string>(); }

            return result;
        }

        public async Task<List<TemplateFullViewModel>> GetEvlalinTemplates()
        {
            string url = _typistApiServiceUrl + "/typist/evlalintemplates";
            var result = await HttpGet<List<TemplateFullViewModel>>(url);

            if (result == null) { return new List<TemplateFullViewModel>(); }

            return result;
        }

        public async Task<List<TrainingJobTemplateFullViewModel>> GetTrainingJobTemplates()
        {
            string url = _typistApiServiceUrl + "/typist/trainingjobtemplates";
            var result = await HttpGet<List<TrainingJobTemplateFullViewModel>>(url);

            if (result == null) { return new List<TrainingJobTemplateFullViewModel>(); }

            return result;
        }

        public async Task<List<string>> GetTrainingJobWordList()
        {
            string url = _typistApiServiceUrl + "/typist/trainingjobwordlist";
            var result = await HttpGet<List<string>>(url);

            if (result == null) { return new List<string>(); }

            return result;
        }

        /// <summary>
        /// Uses the stored typist id; the two-argument overload further down takes the id
        /// explicitly.
        /// </summary>
        public async Task<List<TrainingJobTemplateActivityFullViewModel>> GetTrainingJobTemplateActivities(int typistTrainingJobId)
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/typisttrainingjob/{typistTrainingJobId}/templateactivities";
            var result = await HttpGet<List<TrainingJobTemplateActivityFullViewModel>>(url);

            if (result == null) { return new List<TrainingJobTemplateActivityFullViewModel>(); }

            return result;
        }

        public async Task<List<TypistFeedbackFullViewModel>> GetTypistFeedbacks()
        {
            string url = _typistApiServiceUrl + "/typist/feedbacks";
            var result = await HttpGet<List<TypistFeedbackFullViewModel>>(url);

            if (result == null) { return new List<TypistFeedbackFullViewModel>(); }

            return result;
        }

        /// <summary>
        /// Returns the ServiceResponse untouched; the caller inspects its Result.
        /// </summary>
        public async Task<ServiceResponse> CreateTrainingJobTemplateActivity(int typistTrainingJobId, TrainingJobTemplateActivityCreateViewModel viewModel)
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/trainingjobtemplateactivity/typisttrainingjob/{typistTrainingJobId}";
            return await HttpPost<TrainingJobTemplateActivityCreateViewModel>(url, viewModel);
        }

        public async Task<List<TypistRejectReasonFullViewModel>> GetTypistRejectReasons()
        {
            string url = _typistApiServiceUrl + "/typist/rejectreasons";
            var result = await HttpGet<List<TypistRejectReasonFullViewModel>>(url);

            if (result == null) { return new List<TypistRejectReasonFullViewModel>(); }

            return result;
        }

        public async Task<ServiceResponse> SubmitTypistTrainingJob(TypistTrainingJobSubmitViewModel viewModel)
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/trainingjob/v2";
            return await HttpPost<TypistTrainingJobSubmitViewModel>(url, viewModel);
        }

        public async Task<TrainingJobFullViewModel> GetNextTrainingJob()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/trainingjob";
            return await HttpGet<TrainingJobFullViewModel>(url);
        }

        /// <summary>
        /// The enum value goes into the path by name through ToString, and the body is an empty
        /// string, so the URL carries the whole request.
        /// </summary>
        public async Task<ServiceResponse> CreateTypistEvent(TypistEventType typistEventType)
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/typistevent/{typistEventType}";
            return await HttpPost(url, "");
        }

        /// <summary>
        /// Unlike the list getters, this passes null on to the caller.
        /// </summary>
        public async Task<TypistLatestScheduleStatusViewModel> GetTypistLatestScheduleStatus()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/schedulestatus";
            var result = await HttpGet<TypistLatestScheduleStatusViewModel>(url);
            
            return result;
        }

        public async Task<List<JobTypeFullViewModel>> GetJobTypes()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobtypes";
            var result = await HttpGet<List<JobTypeFullViewModel>>(url);

            if (result == null) { return new List<JobTypeFullViewModel>(); }

            return result;
        }

        public async Task<JobFullViewModel> GetCurrentlyAssignedJob()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/job";
            return await HttpGet<JobFullViewModel>(url);
        }

        /// <summary>
        /// Posts to the same job request path as RequestJob; the two methods send identical
        /// requests.
        /// </summary>
        public async Task<ServiceResponse> JobRequestFromTypist()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/job/request";
            return await HttpPost(url, "");
        }

        /// <summary>
        /// Both ids go in the path: the stored typist id and the given job id.
        /// </summary>
        public async Task<ServiceResponse> AssignJobToTypist(int jobId)
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobid/{jobId}";
            return await HttpPost(url, "");
        }

        public async Task<ServiceResponse> RequestJob()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/job/request";
            return await HttpPost(url, "");
        }

        public async Task<ServiceResponse> ReturnCurrentlyAssignedJob()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/returnjob";
            return await HttpPost(url, "");
        }

        public async Task<PreferenceFullViewModel> GetJobPreference()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobpreference";
            return await HttpGet<PreferenceFullViewModel>(url);
        }

        /// <summary>
        /// There is no null fallback here, so a failed call yields null instead of an empty list.
        /// </summary>
        public async Task<List<AdminSettingFullViewModel>> GetJobManagementInstructions()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobmanageinstructions";
            return await HttpGet<List<AdminSettingFullViewModel>>(url);
        }

        public async Task<List<HistoryFullViewModel>> GetJobHistories()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobhistories";
            var result = await HttpGet<List<HistoryFullViewModel>>(url);
            
            if (result == null) { return new List<HistoryFullViewModel>(); }
            
            return result;
        }

        public async Task<JobDocumentFullViewModel> GetJobDocument()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobdocument";
            return await HttpGet<JobDocumentFullViewModel>(url);
        }

        public async Task<List<JobStreamFullViewModel>> GetJobStreams()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobstreams";
            var result = await HttpGet<List<JobStreamFullViewModel>>(url);

            if (result == null) { return new List<JobStreamFullViewModel>(); }

            return result;
        }

        public async Task<List<JobPictureSegmentFullViewModel>> GetJobPictureSegments()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobpictures";
            var result = await HttpGet<List<JobPictureSegmentFullViewModel>>(url);

            if (result == null) { return new List<JobPictureSegmentFullViewModel>(); }

            return result;
        }

        public async Task<List<JobTemplateActivityFullViewModel>> GetJobTemplateActivities()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobusedtemplates";
            var result = await HttpGet<List<JobTemplateActivityFullViewModel>>(url);

            if (result == null) { return new List<JobTemplateActivityFullViewModel>(); }

            return result;
        }

        public async Task<List<AddressBookContactFullViewModel>> GetJobAddressBookContacts()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobaddressbookcontacts";
            var result = await HttpGet<List<AddressBookContactFullViewModel>>(url);

            if (result == null) { return new List<AddressBookContactFullViewModel>(); }

            return result;
        }

        public async Task<List<TemplateFullViewModel>> GetJobTemplates()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobtemplates";
            var result = await HttpGet<List<TemplateFullViewModel>>(url);

            if (result == null) { return new List<TemplateFullViewModel>(); }

            return result;
        }

        public async Task<List<string>> GetJobWordList()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobwordlist";
            var result = await HttpGet<List<string>>(url);

            if (result == null) { return new List<string>(); }

            return result;
        }

        public async Task<ServiceResponse> CreateJobTemplateActivity(int templateId)
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobtemplateactivity/template/{templateId}";
            return await HttpPost(url, "");
        }

        public async Task<ServiceResponse> SubmitJob(JobSubmitViewModel viewModel)
        {
            // Unlike most job calls, this path does not embed the typist id; only the view model
            // goes in the body.
            string url = _typistApiServiceUrl + "/typist/job/submit/v2";
            return await HttpPost(url, viewModel);
        }

        public async Task<List<TicketFullViewModel>> GetJobTickets()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobtickets";
            var result = await HttpGet<List<TicketFullViewModel>>(url);
            
            if (result == null) { return new List<TicketFullViewModel>(); }

            return result;
        }

        public async Task<List<TypistJobRecordFullViewModel>> GetTypistJobRecords()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobrecords";
            var result = await HttpGet<List<TypistJobRecordFullViewModel>>(url);
            
            if (result == null) { return new List<TypistJobRecordFullViewModel>(); }

            return result;
        }

        /// <summary>
        /// Overload that takes an explicit typist id instead of the stored one.
        /// </summary>
        public async Task<List<JobTypeFullViewModel>> GetJobTypes(int typistId)
        {
            string url = $"{_typistApiServiceUrl}/typist/{typistId}/jobtypes";
            var result = await HttpGet<List<JobTypeFullViewModel>>(url);

            if (result == null) { return new List<JobTypeFullViewModel>(); }

            return result;
        }

        /// <summary>
        /// Returns null when HttpGet gives null, otherwise the rating for the given job.
        /// </summary>
        public async Task<TypistRatingFullViewModel> GetTypistRatingViewModel(int jobId)
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/rating/job/{jobId}";
            var result = await HttpGet<TypistRatingFullViewModel>(url);
            
            if (result == null) { return null; }

            return result;
        }

        /// <summary>
        /// The position travels in the path in whole seconds: 95 seconds posts to jobprogress/95.
        /// </summary>
        public async Task<ServiceResponse> UpdateCurrentJobProgress(int audioPositionInSecs)
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobprogress/{audioPositionInSecs}";
            return await HttpPost(url, "");
        }
        /// <summary>
        /// Does its own POST instead of using HttpPost, so it can read the response body and
        /// deserialize it into a typed result.
        /// </summary>
        public async Task<TypistHeartbeatResponseViewModel> UpdateHeartBeat(TypistHeartbeatViewModel viewModel)
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/heartbeat/v2";

            // The refresh comes first so the header set next carries a current token.
            await RefreshToken();

            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _authToken.Token);
            // Serialized with Newtonsoft and sent as UTF-8 with the application/json content type.
            StringContent content = new StringContent(JsonConvert.SerializeObject(viewModel), Encoding.UTF8, "application/json");

            var response = await _httpClient.PostAsync(url, content);
            // The body is read before the status check but is used only on success.
            string responseBody = await response.Content.ReadAsStringAsync();
            
            // Any non-success status yields null; exceptions from PostAsync are not caught here
            // and reach the caller.
            if (!response.IsSuccessStatusCode) 
            {
                return null;
            }

            return JsonConvert.DeserializeObject<TypistHeartbeatResponseViewModel>(responseBody);
        }

        /// <summary>
        /// Ticket categories are not tied to a typist, so the path has no id.
        /// </summary>
        public async Task<List<TicketCategoryFullViewModel>> GetAllTicketCategories()
        {
            string url = _typistApiServiceUrl + "/ticket/categories";
            var result = await HttpGet<List<TicketCategoryFullViewModel>>(url);

            if (result == null) { return new List<TicketCategoryFullViewModel>(); }

            return result;
        }

        public async Task<List<JobFullViewModel>> GetRecentJobs()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/jobs";
            var result = await HttpGet<List<JobFullViewModel>>(url);

            if (result == null) { return new List<JobFullViewModel>(); }

            return result;
        }

        public async Task<ServiceResponse> CreateTicket(TicketCreateViewModel viewModel)
        {
            string url = $"{_typistApiServiceUrl}/ticket/typist/{_typistId}";
            return await HttpPost(url, viewModel);
        }

        public async Task<List<TypistRatingFullViewModel>> GetTypistRatings()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/typistratings";
            var result = await HttpGet<List<TypistRatingFullViewModel>>(url);
            if (result == null) { return new List<TypistRatingFullViewModel>(); }
            return result;
        }

        public async Task<List<JobFullViewModel>> GetActiveJobs()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/activejobs";
            var result = await HttpGet<List<JobFullViewModel>>(url);

            if (result == null) { return new List<JobFullViewModel>(); }

            return result;
        }

        /// <summary>
        /// The sinceLastHeartbeat=true query parameter is fixed, so every call sends the same
        /// filter.
        /// </summary>
        public async Task<List<TypistBroadcastFullViewModel>> GetLatestTypistBroadcasts()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/broadcasts?sinceLastHeartbeat=true";
            var result = await HttpGet<List<TypistBroadcastFullViewModel>>(url);
            if (result == null) { return new List<TypistBroadcastFullViewModel>(); }
            return result;
        }

        /// <summary>
        /// Open and closed tickets share one path shape and differ only in the last segment.
        /// </summary>
        public async Task<List<TicketFullViewModel>> GetOpenTickets()
        {
            string url = $"{_typistApiServiceUrl}/ticket/typist/{_typistId}/open";
            var result = await HttpGet<List<TicketFullViewModel>>(url);
            if (result == null) { return new List<TicketFullViewModel>(); }
            return result;
        }

        public async Task<List<TicketFullViewModel>> GetClosedTickets()
        {
            string url = $"{_typistApiServiceUrl}/ticket/typist/{_typistId}/closed";
            var result = await HttpGet<List<TicketFullViewModel>>(url);
            if (result == null) { return new List<TicketFullViewModel>(); }
            return result;
        }

        public async Task<List<TicketCommentFullViewModel>> GetTicketComments(int ticketId)
        {
            string url = $"{_typistApiServiceUrl}/ticket/{ticketId}/comments/typist/{_typistId}";
            var result = await HttpGet<List<TicketCommentFullViewModel>>(url);
            if (result == null) { return new List<TicketCommentFullViewModel>(); }
            return result;
        }

        /// <summary>
        /// The comment string is the whole body, passed as-is to HttpPost.
        /// </summary>
        public async Task<ServiceResponse> AddCommentToTicket(int ticketId, string comment)
        {
            string url = $"{_typistApiServiceUrl}/ticket/{ticketId}/typist/{_typistId}";
            return await HttpPost(url, comment);
        }

        /// <summary>
        /// PUT with an empty body; the new status goes into the path by its enum name.
        /// </summary>
        public async Task<ServiceResponse> UpdateTicketStatus(int ticketId, TicketStatus ticketStatus)
        {
            string url = $"{_typistApiServiceUrl}/ticket/{ticketId}/typist/{_typistId}/status/{ticketStatus}";
            return await HttpPut(url, "");
        }

        public async Task<ServiceResponse> ClearTicketResponsibility(int ticketId)
        {
            string url = $"{_typistApiServiceUrl}/ticket/{ticketId}/typist/{_typistId}/clear";
            return await HttpPost(url, "");
        }

        /// <summary>
        /// Only the ticket id is in the path; the stored typist id is not used.
        /// </summary>
        public async Task<List<TypistScheduleShiftClaimChangeFullViewModel>> GetTypistScheduleShiftClaimChanges(int ticketId)
        {
            string url = $"{_typistApiServiceUrl}/ticket/{ticketId}/shiftclaimchanges";
            var result = await HttpGet<List<TypistScheduleShiftClaimChangeFullViewModel>>(url);
            if (result == null) { return new List<TypistScheduleShiftClaimChangeFullViewModel>(); }
            return result;
        }

        public async Task<TicketFullViewModel> GetTicket(int ticketId)
        {
            string url = $"{_typistApiServiceUrl}/ticket/{ticketId}/typist/{_typistId}";
            return await HttpGet<TicketFullViewModel>(url);
        }

        public async Task<List<TypistTrainingJobFullViewModel>> GetTypistTrainingJobs()
        {
            string url = $"{_typistApiServiceUrl}/typist/{_typistId}/typisttrainingjobs";
            var result = await HttpGet<List<TypistTrainingJobFullViewModel>>(url);
            if (result == null) { return new List<TypistTrainingJobFullViewModel>(); }
            return result;
        }

        /// <summary>
        /// The trainee kind goes into the path by enum name; no typist id is used.
        /// </summary>
        public async Task<List<TypistFullViewModel>> GetTrainees(TraineeType traineeType)
        {
            string url = $"{_typistApiServiceUrl}/typist/trainees/{traineeType}";
            var result = await HttpGet<List<TypistFullViewModel>>(url);
            if (result == null) { return new List<TypistFullViewModel>(); }
            return result;
        }

        /// <summary>
        /// Overload that POSTs a list of typist ids and parses the payload itself, because HttpPost
        /// returns a ServiceResponse rather than a typed value.
        /// </summary>
        public async Task<List<TypistTrainingJobFullViewModel>> GetTypistTrainingJobs(List<int> typistIds)
        {
            string url = _typistApiServiceUrl + "/typist/typisttrainingjobs";
            var response = await HttpPost(url, typistIds);

            if (response.Result == ServiceResult.Error)
            {
                return new List<TypistTrainingJobFullViewModel>();
            }

            // The payload is parsed as JSON only when Result is not Error; an error gives an empty
            // list.
            return JsonConvert.DeserializeObject<List<TypistTrainingJobFullViewModel>>(response.Payload);
        }

        /// <summary>
        /// Takes the typist id explicitly, so it acts on the given typist rather than the signed-in
        /// one; ReleaseTrainingJobsClaim below does the same.
        /// </summary>
        public async Task<ServiceResponse> ClaimTrainingJobs(int typistId)
        {
            string url = $"{_typistApiServiceUrl}/typist/{typistId}/claimtrainingjobs";
            var response = await HttpPost(url, "");
            return response;
        }

        public async Task<ServiceResponse> ReleaseTrainingJobsClaim(int typistId)
        {
            string url = $"{_typistApiServiceUrl}/typist/{typistId}/releasetrainingjobsclaim";
            var response = await HttpPost(url, "");
            return response;
        }

        /// <summary>
        /// Overload with an explicit typist id, for reading another typist's activities.
        /// </summary>
        public async Task<List<TrainingJobTemplateActivityFullViewModel>> GetTrainingJobTemplateActivities(int typistId, int typistTrainingJobId)
        {
            string url = $"{_typistApiServiceUrl}/typist/{typistId}/typisttrainingjob/{typistTrainingJobId}/templateactivities";
            var result = await HttpGet<List<TrainingJobTemplateActivityFullViewModel>>(url);

            if (result == null) { return new List<TrainingJobTemplateActivityFullViewModel>(); }

            return result;
        }

        /// <summary>
        /// No typist id is in the path; the status goes in by enum name, with an empty PUT body.
        /// </summary>
        public async Task<ServiceResponse> UpdateTrainingJobStatus(int typistTrainingJobId, TrainingJobStatus trainingJobStatus)
        {
            string url = $"{_typistApiServiceUrl}/typist/typisttrainingjob/{typistTrainingJobId}/status/{trainingJobStatus}";
            return await HttpPut(url, "");
        }

        /// <summary>
        /// Fetches one training job for the given typist and passes null through.
        /// </summary>
        public async Task<TypistTrainingJobFullViewModel> GetTypistTrainingJob(int typistId, int typistTrainingJobId)
        {
            string url = $"{_typistApiServiceUrl}/typist/{typistId}/trainingjob/{typistTrainingJobId}";
            return await HttpGet<TypistTrainingJobFullViewModel>(url);
        }

        public async Task<ServiceResponse> UploadTrainingJobCorrectedDocument(
            int typistTrainingJobId, 
            FileUploadMetadata fileUploadMetadata)
        {
            // The upload metadata is the body; the training job id fills the path segment after
            // typist.
            string url = $"{_typistApiServiceUrl}/typist/{typistTrainingJobId}/trainingjobcorrecteddocument";
            return await HttpPost(url, fileUploadMetadata);
        }

        /// <summary>
        /// Asks the chatbot service a question and returns its reply as a raw string, with no token
        /// refresh and no bearer header.
        /// </summary>
        public async Task<string> GetAnswerFromEvlaLinChatBot(string question)
        {
            // The question is percent-encoded so spaces and symbols survive in the query: "how are
            // you" becomes how%20are%20you. A null question is sent as an empty one.
            string url = (Environment.GetEnvironmentVariable("EVVOTIA_CHATBOT_URL") ?? "http://chatbot-dev.transcribe.example:8000/ragchatbot/answer") + "?question=" + Uri.EscapeDataString(question ?? "");
            // GetStringAsync throws on a non-success status, so errors surface here as exceptions
            // rather than as null.
            return await _chatBotHttpClient.GetStringAsync(url);
        }

        /// <summary>
        /// Shared GET path: refresh the token if needed, put it on the shared client, then hand off
        /// to HttpHelper.Get for the typed result.
        /// </summary>
        private async Task<T> HttpGet<T>(string url)
        {
            await RefreshToken();

            // The header lives on DefaultRequestHeaders, so it applies to every later request on
            // _httpClient, including the next login post.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _authToken.Token);
            return await HttpHelper.Get<T>(_httpClient, url);
        }
        /// <summary>
        /// Same sequence for POST; T only fixes the payload type passed to HttpHelper.Post.
        /// </summary>
        private async Task<ServiceResponse> HttpPost<T>(string url, T payload)
        {
            await RefreshToken();

            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _authToken.Token);
            return await HttpHelper.Post<T>(_httpClient, url, payload);
        }
        /// <summary>
        /// Same sequence for PUT; the URL usually carries the data and the payload is often an
        /// empty string.
        /// </summary>
        private async Task<ServiceResponse> HttpPut<T>(string url, T payload)
        {
            await RefreshToken();

            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _authToken.Token);
            return await HttpHelper.Put<T>(_httpClient, url, payload);
        }

        /// <summary>
        /// Renews by repeating the full login with the saved email, password and environment. It
        /// reads _authToken directly, so GetAuthToken must have succeeded at least once before any
        /// authenticated call. A failed renewal keeps the old token.
        /// </summary>
        private async Task RefreshToken()
        {
            // Skips renewal while more than 10 minutes remain. Example: a token from time T
            // expires at T plus 60 minutes; a call at T plus 45 sees 15 minutes left and returns,
            // while a call at T plus 52 sees 8 and logs in again for a fresh hour.
            if ((_authToken.ExpirationDateTime - DateTime.Now).TotalMinutes > 10)
            {
                return;
            }

            // regenerate key
            await GetAuthToken(_email, _password, _environment);
        }
    }
}

/*
 * A stub handler answers every request with one fixed status and body, so HttpHelper's Get, Post
 * and Put are checked without a network. A 404 gives Get a null and gives Post and Put an Error
 * result, while a 200 gives Post a result of 1 with the body as its payload.
 */
using System.Net;
using EvvoTia.Utils;

namespace EvvoTia.Tests
{
    public class HttpHelperTests
    {
        class StatusHandler(HttpStatusCode status, string body) : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token) =>
                Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body) });
        }

        [Fact]
        public async Task A_non_success_answer_is_an_error_and_a_success_carries_its_payload()
        {
            var failing = new HttpClient(new StatusHandler(HttpStatusCode.NotFound, "no such job"));
            Assert.Null(await HttpHelper.Get<ViewModels.JobFullViewModel>(failing, "http://127.0.0.1/job"));
            var post = await HttpHelper.Post(failing, "http://127.0.0.1/job", new { id = 1 });
            Assert.Equal(ServiceResult.Error, post.Result);
            // The message carries the status code's name, so the reason for the failure can be
            // read from it.
            Assert.Contains("NotFound", post.Message);
            var put = await HttpHelper.Put(failing, "http://127.0.0.1/job", new { id = 1 });
            Assert.Equal(ServiceResult.Error, put.Result);

            var ok = await HttpHelper.Post(new HttpClient(new StatusHandler(HttpStatusCode.OK, "token")), "http://127.0.0.1/t", new { });
            Assert.Equal(1, ok.Result);
            Assert.Equal("token", ok.Payload);
        }
    }
}

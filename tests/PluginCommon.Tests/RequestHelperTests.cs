/*
 * Exercises RequestHelper against a local HttpListener that records every request and its body.
 * The constructor picks a free loopback port, starts the listener and launches the serving loop in
 * the background. Each test then sends through the shared helper and checks both the returned text
 * and what the server saw in _requests. Dispose tears down the helper before closing the listener,
 * and closing the listener stops the serving loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PluginCommon.Utils;
using Xunit;

namespace PluginCommon.Tests
{
    public sealed class RequestHelperTests : IDisposable
    {
        /// <summary>
        /// Ten-byte payload that ranged requests slice, so bytes=2-5 returns the text 2345.
        /// </summary>
        private static readonly byte[] File = Encoding.ASCII.GetBytes("0123456789");
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<HttpListenerRequest> _requests = new List<HttpListenerRequest>();
        private readonly List<string> _bodies = new List<string>();
        private readonly RequestHelper _helper = new RequestHelper();
        private readonly string _url;

        public RequestHelperTests()
        {
            // Binding to port 0 lets the OS choose a free port, which is read and then released so
            // the HttpListener can claim it.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            _url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            _listener.Prefixes.Add(_url);
            _listener.Start();
            // Not awaited: the loop serves requests for the life of the test instance.
            Task.Run(ServeAsync);
        }

        public void Dispose()
        {
            _helper.Dispose();
            _listener.Close();
        }

        // Answers "missing" with 404, a ranged request with those bytes of File, any other with its method and body;
        // "slow" after a pause.
        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                var request = context.Request;
                // The body is read in full before the request is recorded, so the body is already
                // in _bodies when the response is sent.
                var body = new StreamReader(request.InputStream).ReadToEnd();
                // Locked because the serving loop adds entries on a different thread from the
                // test.
                lock (_requests)
                {
                    _requests.Add(request);
                    _bodies.Add(body);
                }

                // The default answer echoes the method and body, so a GET with no body gives the
                // text "GET ".
                var answer = Encoding.UTF8.GetBytes(request.HttpMethod + " " + body);
                if (request.Url.AbsolutePath == "/slow")
                {
                    await Task.Delay(300);
                }

                if (request.Url.AbsolutePath == "/missing")
                {
                    context.Response.StatusCode = 404;
                    answer = new byte[0];
                }
                else if (request.Headers["Range"] is string range)
                {
                    // For Range bytes=2-5 the bounds are [2, 5], so 5 - 2 + 1 gives four bytes
                    // starting at index 2.
                    var bounds = range.Substring("bytes=".Length).Split('-').Select(int.Parse).ToArray();
                    context.Response.StatusCode = 206;
                    answer = File.Skip(bounds[0]).Take(bounds[1] - bounds[0] + 1).ToArray();
                }

                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        [Fact]
        public async Task BearerTokenIsSentUntilCleared()
        {
            _helper.AuthenticateRequests("token-1");
            Assert.Equal("GET ", await _helper.SendGetRequestAsync(_url + "a"));
            _helper.ClearAuthentication();
            await _helper.SendGetRequestAsync(_url + "b");

            // Requests are recorded in arrival order, so index 0 is the authenticated call and
            // index 1 is the call after ClearAuthentication.
            Assert.Equal("Bearer token-1", _requests[0].Headers["Authorization"]);
            Assert.Null(_requests[1].Headers["Authorization"]);
        }

        [Fact]
        public async Task PostPutAndDeleteReachTheServerWithTheirBodies()
        {
            Assert.Equal("POST posted", await _helper.SendPostRequestAsync(_url, new StringContent("posted")));
            // Sends bytes 3 to 5 of a 10-byte file, and the Content-Range header checked below
            // must describe exactly that span.
            Assert.Equal("PUT 345", await _helper.SendPutRequestAsync(_url, Encoding.ASCII.GetBytes("345"), 3, 5, 10));
            await _helper.SendDeleteRequestAsync(_url + "item");

            Assert.Equal(new[] { "POST", "PUT", "DELETE" }, _requests.Select(r => r.HttpMethod));
            Assert.Equal("bytes 3-5/10", _requests[1].Headers["Content-Range"]);
            Assert.Equal("/item", _requests[2].Url.AbsolutePath);
        }

        [Fact]
        public async Task DownloadFileAsyncReturnsTheRangeAskedForAndOnlyForThatRequest()
        {
            // The slow download is started but not awaited, so the plain GET goes out while the
            // server pauses; the Range header must appear only on the slow request.
            var download = _helper.DownloadFileAsync(_url + "slow", 2, 5);
            var response = await _helper.SendGetRequestResponseMessageAsync(_url);

            Assert.Equal("2345", new StreamReader(await download).ReadToEnd());
            Assert.Equal("bytes=2-5", _requests.Single(r => r.Url.AbsolutePath == "/slow").Headers["Range"]);
            Assert.Equal("GET ", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task FailedGetReturnsEmptyAndKeepsTheResponse()
        {
            // A 404 yields an empty string while the response stays in
            // LastHttpResponseMessageError; a failed download yields null.
            Assert.Equal(string.Empty, await _helper.SendGetRequestAsync(_url + "missing"));
            Assert.Equal(HttpStatusCode.NotFound, _helper.LastHttpResponseMessageError.StatusCode);

            Assert.Equal(string.Empty, await _helper.SendPostRequestAsync(_url + "missing", new StringContent("x")));
            Assert.Null(await _helper.DownloadFileAsync(_url + "missing", 0, 1));
        }

        [Fact]
        public async Task NothingIsSentAfterDispose()
        {
            // Disposing first means every send must return its empty or null result without
            // reaching the server.
            _helper.Dispose();

            Assert.Equal(string.Empty, await _helper.SendGetRequestAsync(_url));
            Assert.Equal(string.Empty, await _helper.SendPostRequestAsync(_url, new StringContent("x")));
            Assert.Equal(string.Empty, await _helper.SendPutRequestAsync(_url, new byte[1], 0, 0, 1));
            await _helper.SendDeleteRequestAsync(_url);
            Assert.Null(await _helper.SendGetRequestResponseMessageAsync(_url));
            Assert.Null(await _helper.DownloadFileAsync(_url, 0, 1));
            Assert.Empty(_requests);
        }
    }
}

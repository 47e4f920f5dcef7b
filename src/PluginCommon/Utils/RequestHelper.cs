using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace PluginCommon.Utils
{
    /// <summary>
    /// Utility class for making web requests. Properly handles setting/clearing authentication header and HTTP
    /// client instance lifetime
    /// </summary>
    public sealed class RequestHelper : IRequestHelper
    {
        #region Private Members

        /// <summary>
        /// A single client serves every request, so authorization header changes affect all later
        /// requests.
        /// </summary>
        private readonly HttpClient _client;
        /// <summary>
        /// In-flight request delegates, tracked so Dispose can wait for them. Guarded by
        /// _activeRequestsLock.
        /// </summary>
        private readonly List<Func<Task>> _activeRequests = new List<Func<Task>>();
        private readonly object _activeRequestsLock = new object();
        /// <summary>
        /// Set when no request is in flight. It starts unset, so disposing before any request has
        /// finished takes the background path and waits out the timeout.
        /// </summary>
        private readonly ManualResetEvent _requestsAllFinishedSignal = new ManualResetEvent(initialState: false);
        private readonly CancellationTokenSource _cancellationTokenSource;
        private bool _disposed;

        #endregion
        
        #region Public Properties

        /// <summary>
        /// For diagnostic purposes, records the last response that indicated an failed web request
        /// </summary>
        public HttpResponseMessage LastHttpResponseMessageError { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RequestHelper()
        {
            _client = new HttpClient();
            _cancellationTokenSource = new CancellationTokenSource();
        }

        #endregion
        
        #region Dispose Handling

        /// <summary>
        /// Dispose this RequestHelper instance.
        /// </summary>
        public void Dispose()
        {
            // Only the first call cancels and disposes; repeat calls return at once.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            // Cancelling first stops retry delays in progress, so pending requests end sooner.
            _cancellationTokenSource.Cancel();
            // A zero timeout only polls the signal without blocking.
            if (_requestsAllFinishedSignal.WaitOne(0))
            {
                DisposeWhenReady();
            }
            else
            {
                // Wait for pending web requests to complete asynchronously, so that we don't hang the UI
                _ = Task.Run(DisposeWhenReady);
            }
        }

        private void DisposeWhenReady()
        {
            // Waits at most 5000 ms. After that, resources are disposed even if requests are still
            // running.
            _requestsAllFinishedSignal.WaitOne(5000);
            _requestsAllFinishedSignal?.Dispose();
            _cancellationTokenSource?.Dispose();
            _client?.Dispose();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Provides an HTTP client for request operations outside of this class.
        /// Caller is responsible for disposing this reference when they're done with it.
        /// </summary>
        /// <returns></returns>
        public HttpClient GetHttpClient()
        {
            // Returns the same client every request here uses, not a new one.
            return _client;
        }

        /// <summary>
        /// Specifies an access token for authenticating future web requests.
        /// </summary>
        /// <param name="accessToken">The access token to use for authentication</param>
        public void AuthenticateRequests(string accessToken)
        {
            if (_disposed)
            {
                return;
            }

            // The header is read at send time, so it also applies to retries of requests already
            // started.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        }

        /// <summary>
        /// Clears an existing access token from use for authenticating future web requests.
        /// </summary>
        public void ClearAuthentication()
        {
            if (_disposed)
            {
                return;
            }

            _client.DefaultRequestHeaders.Authorization = null;
        }

        /// <summary>
        /// Reset runs before registering, so Dispose cannot see a stale set signal while this
        /// request runs. The signal is set again only when the list becomes empty.
        /// </summary>
        private async Task<HttpResponseMessage> DoRequestAsync(Func<Task<HttpResponseMessage>> request)
        {
            _requestsAllFinishedSignal.Reset();
            bool allRequestsFinished;
            lock (_activeRequestsLock)
            {
                // The delegate itself is the key. Remove drops the first equal entry.
                _activeRequests.Add(request);
            }

            // Null when retries were declined or cancellation ended them. Callers treat null as
            // failure.
            var responseMessage = await WebRequestRetryer.DoRequestAsync(request, _cancellationTokenSource.Token);
            lock (_activeRequestsLock)
            {
                _activeRequests.Remove(request);
                allRequestsFinished = _activeRequests.Count == 0;
            }

            if (allRequestsFinished)
            {
                _requestsAllFinishedSignal.Set();
            }

            return responseMessage;
        }

        /// <summary>
        /// Makes an HTTP Post request to the given endpoint with the given content, handles async response, error
        /// handling, etc.
        /// </summary>
        /// <param name="endpoint">The server endpoint to make a request to</param>
        /// <param name="content">The content to include in the request</param>
        /// <returns>A Task whose result is the request response as a string</returns>
        public async Task<string> SendPostRequestAsync(string endpoint, HttpContent content)
        {
            if (_disposed)
            {
                return string.Empty;
            }

            // A null response and a failure status both give an empty string, the same as an empty
            // success body.
            var response = await DoRequestAsync(() => _client.PostAsync(endpoint, content, _cancellationTokenSource.Token));
            if (response?.IsSuccessStatusCode == true)
            {
                return await response.Content.ReadAsStringAsync();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns an encapsulated HTTP response from an HTTP Get request to the given endpoint, handles async response, error
        /// handling, etc.
        /// </summary>
        /// <param name="endpoint">The server endpoint to make a request to</param>
        /// <returns>A Task whose result is the encapsulated HTTP response message</returns>
        public async Task<HttpResponseMessage> SendGetRequestResponseMessageAsync(string endpoint)
        {
            if (_disposed)
            {
                return null;
            }

            // The response is returned whatever its status. It is null only when disposed or when
            // no response arrived.
            return await DoRequestAsync(() => _client.GetAsync(endpoint, _cancellationTokenSource.Token));
        }

        /// <summary>
        /// Makes an HTTP Get request to the given endpoint, handles async response, error handling, etc.
        /// </summary>
        /// <param name="endpoint">The server endpoint to make a request to</param>
        /// <returns>A Task whose result is the request response as a string</returns>
        public async Task<string> SendGetRequestAsync(string endpoint)
        {
            if (_disposed)
            {
                return string.Empty;
            }

            // Replaced with a blank message at the start of each call, so after a success it no
            // longer holds an earlier failure.
            LastHttpResponseMessageError = new HttpResponseMessage();
            var response = await DoRequestAsync(() => _client.GetAsync(endpoint, _cancellationTokenSource.Token));
            if (response?.IsSuccessStatusCode == true)
            {
                return await response.Content.ReadAsStringAsync();
            }

            // Null when the retryer gave up without any response.
            LastHttpResponseMessageError = response;

            return string.Empty;
        }

        /// <summary>
        /// Makes an HTTP Put request to the given endpoint with the given file content bytes
        /// </summary>
        /// <param name="endpoint">The server endpoint to make a request to</param>
        /// <param name="bytes">The file content bytes to send</param>
        /// <param name="from">The first byte of the file chunk in the complete file</param>
        /// <param name="to">The last byte of the file chunk in the complete file</param>
        /// <param name="total">The total number of bytes in the file</param>
        /// <returns>A Task whose result is the request response as a string</returns>
        public async Task<string> SendPutRequestAsync(string endpoint, byte[] bytes, long from, long to, long total)
        {
            if (_disposed)
            {
                return string.Empty;
            }

            // ContentRange is inclusive: the first KB of a 4096-byte file is from 0, to 1023,
            // total 4096, sent as "bytes 0-1023/4096".
            var content = new ByteArrayContent(bytes);
            content.Headers.ContentRange = new ContentRangeHeaderValue(from, to, total);

            // The same content object is sent on every retry.
            var response = await DoRequestAsync(() => _client.PutAsync(endpoint, content, _cancellationTokenSource.Token));
            if (response?.IsSuccessStatusCode == true)
            {
                return await response.Content.ReadAsStringAsync();
            }

            return string.Empty;
        }

        /// <summary>
        /// Makes an HTTP Delete request to the given endpoint
        /// </summary>
        /// <param name="endpoint">The server endpoint to make a request to</param>
        /// <returns>Async Task object</returns>
        public async Task SendDeleteRequestAsync(string endpoint)
        {
            if (_disposed)
            {
                return;
            }

            // Failure statuses and a null result are both ignored.
            await DoRequestAsync(() => _client.DeleteAsync(endpoint, _cancellationTokenSource.Token));
        }

        /// <summary>
        /// Makes an HTTP Get request to the given endpoint, which returns the specified range (in byte count) of the related file.
        /// </summary>
        /// <param name="endpoint">The server endpoint to make a request to</param>
        /// <param name="from">The first byte in the range of bytes to download, inclusive</param>
        /// <param name="to">The last byte in the range of bytes to download, inclusive</param>
        /// <returns>Async Task object</returns>
        public async Task<Stream> DownloadFileAsync(string endpoint, long from, long to)
        {
            if (_disposed)
            {
                return null;
            }

            // A new HttpRequestMessage is built on every attempt because HttpClient refuses to
            // send one message twice. Range is inclusive: from 0 to 499 asks for the first 500
            // bytes.
            var response = await DoRequestAsync(() => _client.SendAsync(
                new HttpRequestMessage(HttpMethod.Get, endpoint) { Headers = { Range = new RangeHeaderValue(from, to) } },
                _cancellationTokenSource.Token));

            if (response?.IsSuccessStatusCode == true)
            {
                // The caller owns the returned stream.
                return await response.Content.ReadAsStreamAsync();
            }

            return null;
        }
        #endregion
    }
}

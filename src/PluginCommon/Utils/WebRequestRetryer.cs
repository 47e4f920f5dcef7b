using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using PluginCommon.DataTypes;

namespace PluginCommon.Utils
{
    /// <summary>
    /// Utility class to retry requests that have failed.
    /// </summary>
    public static class WebRequestRetryer
    {
        #region Properties
        /// <summary>
        /// Attempts per round. Delays come before attempts 2 to 5, then the user is prompted.
        /// </summary>
        private const int MaxRetries = 5;
        /// <summary>
        /// Static state shared by every caller: the latest prompt answer and the thread that owns
        /// the prompt.
        /// </summary>
        private static bool _shouldRetry;
        private static string _errorTitle;
        private static string _errorBody;
        private static int _masterThreadId = -1;
        private static readonly object ThreadLock = new object();
        #endregion

        #region Methods

        /// <summary>
        /// Set what the displayed error title and error body should be if error messages are displayed.
        /// </summary>
        public static void SetErrorText(string title, string body)
        {
            _errorTitle = title;
            _errorBody = body;
        }

        /// <summary>
        /// Handles the HTTP request with retries, issue escalation and response passing.
        /// </summary>
        /// <param name="request">The actual request to be made</param>
        /// <param name="cancelToken">Token that allows us to cancel the request</param>
        /// <returns></returns>
        public static async Task<HttpResponseMessage> DoRequestAsync(Func<Task<HttpResponseMessage>> request, CancellationToken cancelToken)
        {
            bool isMaster = false;
            // Keep track of our attempts using this var.
            for (var retryCounter = 0; retryCounter < MaxRetries; retryCounter++)
            {
                HttpResponseMessage responseMessage;
                bool isLastTry = retryCounter == MaxRetries - 1;
                int exceptionType = 0;
                try
                {
                    // Make the actual request, awaiting the answer.
                    responseMessage = await request().ConfigureAwait(false);
                    if (isMaster)
                    {
                        // The request that showed the prompt releases the role after a success, so
                        // a later failure can prompt again.
                        _masterThreadId = -1;
                    }
                    return responseMessage;
                }
                catch (HttpRequestException)
                {
                    exceptionType = 1;
                }
                catch (TaskCanceledException)
                {
                    exceptionType = 2;
                }
                catch
                {
                    // Any other exception ends the round at once and goes straight to the prompt.
                    isLastTry = true;
                }

                switch (exceptionType)
                {
                    // No connectivity, just retry sometime later
                    case 1:
                    {
                        if (!isLastTry)
                        {
                            // Exponential backoff with jitter: 2^retryCounter seconds plus 0 to
                            // 1000 ms. Counter 2 waits 4000 to 5000 ms. One round waits about 15
                            // to 19 s in total before prompting.
                            var randomDelay = (1 << retryCounter) * 1000 + new Random().Next(1001);
                            await Task.Delay(randomDelay, cancelToken);
                        }

                        break;
                    }
                    // Request timed out, retry sometime later
                    case 2:
                    {
                        // Cancellation also surfaces as TaskCanceledException, so the token is
                        // checked to avoid waiting after a cancel.
                        if (!cancelToken.IsCancellationRequested && !isLastTry)
                        {
                            var randomDelay = (1 << retryCounter) * 1000 + new Random().Next(1001);
                            await Task.Delay(randomDelay, cancelToken);
                        }

                        break;
                    }
                }

                // Cancellation ends the loop with null and no prompt.
                if (cancelToken.IsCancellationRequested)
                {
                    break;
                }

                // Tell the user we can't access the website after X attempts, ask if they want to try again.
                if (isLastTry)
                {
                    isMaster = ShowOrWaitForErrorMessageBox(isMaster);

                    // Reset our retry counter if the user wants to try again.
                    if (_shouldRetry)
                    {
                        // The loop increments right after this, so the next round starts at
                        // counter 1: four attempts, the first delay being 2 s.
                        retryCounter = 0;
                    }
                    else
                    {                        
                        break; 
                    }
                }
            }

            // Reached on cancellation or when the user declines to retry.
            return null;
        }

        // Protect accessing/modifying master values via a lock object, since our use doesn't otherwise lock out threads.
        private static bool ShowOrWaitForErrorMessageBox(bool isMaster)
        {
            // The lock is held while the box is open, so only one request prompts at a time.
            // Others block here, then return false and reuse whatever _shouldRetry holds.
            lock (ThreadLock)
            {
                if (_masterThreadId == -1 || isMaster)
                {
                    _masterThreadId = Environment.CurrentManagedThreadId;
                    _shouldRetry = MessageBox.Show(_errorBody, _errorTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}

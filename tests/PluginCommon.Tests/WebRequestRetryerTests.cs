/*
 * Checks WebRequestRetryer.DoRequestAsync: a failed request is tried again, while a cancelled one
 * ends the retries.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PluginCommon.Utils;
using Xunit;

namespace PluginCommon.Tests
{
    public class WebRequestRetryerTests
    {
        [Fact]
        public async Task FailedRequestIsTriedAgainAndItsResponseReturned()
        {
            var calls = 0;
            var response = new HttpResponseMessage();

            // The first call throws and the second returns the response, so one retry gives two
            // calls.
            var result = await WebRequestRetryer.DoRequestAsync(() =>
                ++calls == 1 ? throw new HttpRequestException() : Task.FromResult(response), CancellationToken.None);

            Assert.Same(response, result);
            Assert.Equal(2, calls);
        }

        [Fact]
        public async Task CancelledRequestEndsTheRetriesWithNull()
        {
            var calls = 0;
            var cancellation = new CancellationTokenSource();
            // The token is cancelled before the call, so the TaskCanceledException from the first
            // attempt ends the retries and yields null.
            cancellation.Cancel();

            var result = await WebRequestRetryer.DoRequestAsync(() =>
            {
                calls++;
                throw new TaskCanceledException();
            }, cancellation.Token);

            Assert.Null(result);
            Assert.Equal(1, calls);
        }
    }
}

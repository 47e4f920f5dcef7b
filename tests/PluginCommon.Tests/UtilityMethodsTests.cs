/*
 * Checks two UtilityMethods helpers. GetUploadFileName names an upload after its file or, for a
 * GUID-named file, after the file's creation time. CallOnBackgroundThreadAsync runs a function on
 * a separate STA thread and passes back its result or its exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PluginCommon.Utils;
using Xunit;

namespace PluginCommon.Tests
{
    public class UtilityMethodsTests
    {
        [Fact]
        public void UploadFileNameIsTheFilesNameOrForAGuidItsCreationTime()
        {
            // A real file is needed because the GUID case reads its creation time from disk; the
            // finally block deletes it afterwards.
            var guidFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mp4");
            File.WriteAllText(guidFile, string.Empty);
            try
            {
                // A plain name drops both the directory and the extension.
                Assert.Equal("Demo recording", UtilityMethods.GetUploadFileName(Path.Combine("recordings", "Demo recording.mp4")));
                Assert.Equal(File.GetCreationTime(guidFile).ToString("yyyy-MM-dd_HH-mm-ss", CultureInfo.InvariantCulture),
                    UtilityMethods.GetUploadFileName(guidFile));
            }
            finally
            {
                File.Delete(guidFile);
            }
        }

        [Fact]
        public async Task CallOnBackgroundThreadAsyncReturnsWhatAnStaThreadComputed()
        {
            var caller = Thread.CurrentThread.ManagedThreadId;

            var (apartment, thread) = await UtilityMethods.CallOnBackgroundThreadAsync(() =>
                (Thread.CurrentThread.GetApartmentState(), Thread.CurrentThread.ManagedThreadId));

            Assert.Equal(ApartmentState.STA, apartment);
            // A different thread id shows the function did not run on the caller's thread.
            Assert.NotEqual(caller, thread);
        }

        [Fact]
        public async Task CallOnBackgroundThreadAsyncFailsWithTheFunctionsException()
        {
            await Assert.ThrowsAsync<InvalidOperationException>(() =>
                UtilityMethods.CallOnBackgroundThreadAsync<int>(() => throw new InvalidOperationException()));
        }
    }
}

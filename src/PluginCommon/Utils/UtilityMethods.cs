using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PluginCommon.Utils
{
    public static class UtilityMethods
    {
        /// <summary>
        /// The WebBrowser Control persists its session cookies between application runs. 
        /// This function sets options for that control to prevent that cookie persistence
        /// </summary>
        /// <param name="window"></param>
        public static void SuppressCookiePersistence(Window window)
        {

            // First we allocate a constant somewhere in memory to tell it to suppress the persistence
            IntPtr ptrSuppress = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Int32)));
            // Writes a 32-bit value into unmanaged memory that the native call reads.
            Marshal.StructureToPtr(3, ptrSuppress, true);

            // Now we send it an unmanaged message (basically we can't trust that we can access most
            // objects from the WebBrowser Control from C# so we have to give it a C++ style instruction.
            // That would be 81.
            NativeMethods.InternetSetOption(IntPtr.Zero, 81, ptrSuppress, 4);
            // Freed only after the native call has returned, because the call reads the buffer.
            Marshal.FreeCoTaskMem(ptrSuppress);
        }

        /// <summary>
        /// Suppress script errors from a specified System.Windows.Controls.WebBrowser instance
        /// </summary>
        public static void SuppressScriptErrors(WebBrowser browser)
        {
            // Create the notification delegate when the browser source is loaded
            browser.Navigated += OnScriptSuppressedBrowserNavigated;
        }

        /// <summary>
        /// If the script of browser controls that are loaded at runtime cause any problems related to browser errors,
        /// we can add this OnScriptSuppressedBrowserNavigated method to the Navigated delegate
        /// </summary>
        private static void OnScriptSuppressedBrowserNavigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Get the current sending browser
            if (!(sender is WebBrowser wb))
            {
                return;
            }

            // Try to get the IOleServiceProvider
            if (!(wb.Document is NativeMethods.IOleServiceProvider sp))
            {
                // No service provider, just ignore
                return;
            }

            Guid guidIWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
            Guid guidIWebBrowser2 = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");
            // The object is used through late binding, so no interop type for it is needed. A null
            // result skips the Silent assignment.
            sp.QueryService(ref guidIWebBrowserApp, ref guidIWebBrowser2, out object browser);

            // Suppress script errors
            browser?.GetType().InvokeMember("Silent",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.PutDispProperty,
                null, browser, new object[] { true }, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Get the name of the file to use to upload a recording.
        /// If the given file uses the TSCCache filename naming convention (with a GUID for its name) or its directory is
        /// the temporary directory, use its creation date instead, in a TSC-friendly date format.
        /// </summary>
        /// <param name="filePath">The path to the recording file on the current machine</param>
        /// <returns>The name of the file to use for recording upload, essentially its original name or its creation date
        /// in a TSC-friendly date format.</returns>
        public static string GetUploadFileName(string filePath)
        {
            // Example: "D:\Videos\demo.mp4" gives "demo". A GUID-named file, or any file directly
            // in the temp folder, gets a name from its local creation time instead.
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            // The trailing backslash matches GetTempPath, which ends in one. The comparison is
            // case-sensitive and matches only files directly in that folder, not in subfolders.
            string fileDirectory = Path.GetDirectoryName(filePath) + "\\";

            // Try to parse the filename now, to see if it matches a GUID
            // If it parses to a GUID, or the file is in the temporary directory, we need to use the creation date instead
            if (Guid.TryParse(fileName, out _) || fileDirectory == Path.GetTempPath())
            {
                var fileInfo = new FileInfo(filePath);
                // Quoted separators keep the output in yyyy-MM-dd_HH-mm-ss form whatever the
                // current culture.
                return $"{fileInfo.CreationTime.ToString("yyyy'-'MM'-'dd'_'HH'-'mm'-'ss", CultureInfo.InvariantCulture)}";
            }

            return fileName;
        }

        /// <summary>
        /// Retrieves the product version string for the current hosting process.
        /// </summary>
        /// <returns>A three-part product version string, or blank if the current process could not be determined.</returns>
        public static string GetProductVersion()
        {
            var mainModule = Process.GetCurrentProcess().MainModule;
            if (mainModule == null)
            {
                return string.Empty;
            }
            var version = new Version(mainModule.FileVersionInfo.ProductVersion);

            return version.ToString(3);
        }

        /// <summary>
        /// Runs func on a new STA thread for work that needs a single-threaded apartment. An
        /// exception is rethrown to the awaiting caller with its original stack trace.
        /// </summary>
        public static async Task<T> CallOnBackgroundThreadAsync<T>(Func<T> func)
        {
            var result = default(T);
            Exception exception = null;
            var thread = new Thread(() =>
            {
                try
                {
                    result = func();
                }
                catch (Exception e)
                {
                    exception = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Join blocks, so it runs on a pool task and the caller's thread stays free.
            await Task.Factory.StartNew(thread.Join);
            if (exception != null)
            {
                ExceptionDispatchInfo.Capture(exception).Throw();
            }

            return result;
        }
    }
}

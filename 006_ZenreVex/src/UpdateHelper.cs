using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ZenreVex.Common;

namespace ZenreVex
{
    /// <summary>
    /// Replaces this version with the current one: downloads the installer, starts it and closes
    /// the program so the installer can overwrite its files.
    /// </summary>
    public static class UpdateHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task DownloadAndUpdate(IDownloadProgressObserver observer)
        {
            // Without an address there is nothing to download; the caller stops loading anyway.
            if (ExternalUrlProvider.UpdateUrl == null)
                return;

            string installer = Path.Combine(Path.GetTempPath(), "CalsaLiaSetup.exe");

            observer.OnDownloadStarted();
            using (var client = new HttpClient())
            using (HttpResponseMessage response = await client.GetAsync(ExternalUrlProvider.UpdateUrl, HttpCompletionOption.ResponseHeadersRead))
            {
                response.EnsureSuccessStatusCode();
                observer.OnDownloadSizeKnown((int)(response.Content.Headers.ContentLength ?? 0));

                using (Stream source = await response.Content.ReadAsStreamAsync())
                using (FileStream target = File.Create(installer))
                {
                    var buffer = new byte[81920];
                    int read;
                    while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        await target.WriteAsync(buffer, 0, read);
                        observer.OnBytesReceived(read);
                    }
                }
            }
            observer.OnDownloadCompleted();

            Process.Start(installer);
            ApplicationHelper.ShutDown();
        }
    }
}

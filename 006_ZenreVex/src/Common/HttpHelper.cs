/*
 * Fetches web content over HTTP: GetJsonAsync deserializes a response body with JsonHelper, and
 * DownloadImageAsync turns a response into a WPF bitmap. Each call creates its own HttpClient.
 */
#region

using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common;

#endregion

namespace ZenreVex.Common
{
    public class HttpHelper
    {
        public static async Task<T> GetJsonAsync<T>(string uri)
        {
            return JsonHelper.Deserialize<T>(await new HttpClient().GetStringAsync(uri));
        }

        public static async Task<BitmapImage> DownloadImageAsync(string url)
        {
            BitmapImage image = null;
            using (HttpResponseMessage response = await new HttpClient().GetAsync(url))
            {
                // A failed status code does not throw here. The method just returns null, so
                // callers must check for it.
                if (response.IsSuccessStatusCode)
                {
                    using (MemoryStream mem = new MemoryStream())
                    {
                        await response.Content.CopyToAsync(mem);
                        mem.Seek(0, SeekOrigin.Begin);
                        image = new BitmapImage();
                        image.BeginInit();
                        // OnLoad reads the whole stream during EndInit, so the image stays valid
                        // after the using block disposes the MemoryStream. Freeze then lets the
                        // bitmap be used from other threads.
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.StreamSource = mem;
                        image.EndInit();
                        image.Freeze();
                    }
                }
            }
            return image;
        }
    }
}

/*
 * Caches WPF Image controls by file path, each built from its file on first request.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Common
{
  public class ImageCache : KeyValueCache<string, Image>
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ImageCache() : base(path =>
    {
      var result = new Image();
      // A missing file still yields an Image with a null Source, and that Image is cached like any
      // other.
      result.Source = File.Exists(path) ? new BitmapImage(new System.Uri(path)){ CacheOption =  BitmapCacheOption.OnLoad} : null;
      return result;
    })
    {
    }
  }
}

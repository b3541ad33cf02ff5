/*
 * Loads bitmaps from disk by path and keeps each one in Bitmaps, so repeat requests reuse it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using Common;

namespace Common
{
  public class BitmapCache
  {
    public Dictionary<string, BitmapSource> Bitmaps;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BitmapSource GetBitmap(string filePath)
    {
      BitmapSource src;
      if (Bitmaps.TryGetValue(filePath, out src)) return src;

      if (File.Exists(filePath))
      {
        src = new BitmapImage(new Uri(filePath));
        Bitmaps.Add(filePath, src);
        return src;
      }

      // Missing files are not stored, so later calls check the disk again.
      return null;
    }
  }
}

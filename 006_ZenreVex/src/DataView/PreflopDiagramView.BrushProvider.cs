/*
 * Builds a cached bitmap brush for every diagram size, once, when the class is first used, so that
 * cell backgrounds and abbreviation layers are painted from a bitmap instead of being laid out
 * again for each diagram. The brushes are keyed by size Id and are created in the static
 * constructor from PreflopDiagramAllowedSizes, which is therefore initialised first.
 */
using ZenreVex.Model;
using System.Collections.Generic;
using System.Windows.Media;
using Common;
using System.Windows;
using BitmapCache = System.Windows.Media.BitmapCache;

namespace ZenreVex.DataView
{
    public class PreflopDiagramBrushProvider
    {
        public static Dictionary<int, BitmapCacheBrush> Backgrounds = new Dictionary<int, BitmapCacheBrush>();

        public static Dictionary<int, BitmapCacheBrush> Foregrounds = new Dictionary<int, BitmapCacheBrush>();

        static PreflopDiagramBrushProvider()
        {
            foreach (PreflopDiagramSize size in PreflopDiagramAllowedSizes.Sizes)
            {
                if (size.ShowCellAbbreviations)
                {
                    // Only sizes with ShowCellAbbreviations get a foreground, and the foreground
                    // view sets its own width and height.
                    Foregrounds.Add(size.Id, new BitmapCacheBrush
                    {
                        Target = new PreflopDiagramForegroundView(size)
                        {
                            CacheMode = new BitmapCache { SnapsToDevicePixels = false }
                        },
                        BitmapCache = new BitmapCache { SnapsToDevicePixels = false }
                    });
                }

                // Background views get their edge length here and snap to device pixels, unlike
                // the foreground text.
                Backgrounds.Add(size.Id, new BitmapCacheBrush
                {
                    Target = new PreflopDiagramBackgroundView(size)
                    {
                        Width = size.Edge, Height = size.Edge,
                        CacheMode = new BitmapCache { SnapsToDevicePixels = true }
                    },
                    BitmapCache = new BitmapCache { SnapsToDevicePixels = true }
                });

            }
        }

        public static BitmapCacheBrush GetBackgroundBrush(int sizeId)
        {
            // Indexing throws KeyNotFoundException for an Id that is not in the catalogue.
            return Backgrounds[sizeId];
        }

        public static BitmapCacheBrush GetForegroundBrush(int sizeId)
        {
            // Returns null for sizes without abbreviations, so callers must handle a missing
            // foreground.
            if(Foregrounds.ContainsKey(sizeId))
                return Foregrounds[sizeId];

            return null;
        }
    }
}

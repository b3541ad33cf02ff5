/*
 * Works out where a seat's HUD is placed inside a table window. It does this by starting from a
 * per-seat origin, turning it into pixels and adding the user's saved delta. PokerMaster takes its
 * origins from its own config, and every other room uses the shared origin provider. When the
 * result lands outside the visible area, that area being the window plus a gap on each side, the
 * matching saved deltas are deleted and persisted. The delta-free position is returned instead.
 * The other helpers compute that area and the shift needed to clamp a point into it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.PokerMaster;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Provides methods to get hud position with accounting on hud delta
    /// </summary>
    public class HudDeltaHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetPosition(HudDeltaParams pars, Size tableWindowAreSize, 
            double hudAreaGapX, double hudAreaGapY)
        {
            Point origin;

            var delta = ConfigHudDeltas.I.GetDelta(pars);

            if (pars.Room != ZenreVex.Poker.Rooms.PokerMaster)
            {
                origin = HudOriginsProvider.GetOrigin(pars.SeatNmb, pars.TableSize);
            }
            else
            {
                origin = ConfigPokerMaster.I.GetHudOrigin(pars.TableSize, pars.SeatNmb);
            }

            // Deltas are fractions of the window, so a delta of (0.1, -0.05) on an 800x600 window
            // moves the HUD by 80 and -30 pixels.
            var result = origin
                .Scale(tableWindowAreSize.Width, tableWindowAreSize.Height)
                .Shift(hudAreaGapX, hudAreaGapY)
                .Shift(
                    dx: delta.X * tableWindowAreSize.Width,
                    dy: delta.Y * tableWindowAreSize.Height);

            // An off-screen result deletes every user delta matching pars and saves the config, so
            // the reset persists for later calls.
            if (!IsInVisibleArea(result, tableWindowAreSize, hudAreaGapX, hudAreaGapY))
            {
                ConfigHudDeltas.I.HudUserDeltas.RemoveAll(x => x.Hits(pars));
                ConfigHudDeltas.I.Save();
                return origin.Scale(tableWindowAreSize.Width, tableWindowAreSize.Height)
                    .Shift(hudAreaGapX, hudAreaGapY);
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInVisibleArea(Point point, Size tableWindowAreaSize, double hudAreaGapX, double hudAreaGapY)
        {
            var hudAreaSize = GetHudAreaSize(tableWindowAreaSize, hudAreaGapX, hudAreaGapY);

            // Bounds are inclusive, so a point exactly on the area edge still counts as visible.
            return 0 <= point.Y && 0 <= point.X && point.X <= hudAreaSize.Width && point.Y <= hudAreaSize.Height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Size GetHudAreaSize(Size tableWindowAreaSize, double hudAreaGapX, double hudAreaGapY)
        {
            // The gap is added on both sides, so an 800x600 window with gaps 20 and 10 gives an
            // 840x620 area.
            return new Size(
                width: tableWindowAreaSize.Width + 2 * hudAreaGapX,
                height: tableWindowAreaSize.Height + 2 * hudAreaGapY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetDeltaToHitVisibleArea(Point position, Size hudAreaSize)
        {
            // Clamps each coordinate into the area; for (-15, 700) in 840x620 this gives (0, 620).
            var newPosition = new Point(
                x: Math.Max(0, Math.Min(position.X, hudAreaSize.Width)),
                y: Math.Max(0, Math.Min(position.Y, hudAreaSize.Height)));

            // Returns the shift to that clamped point, here (15, -80), and (0, 0) when the
            // position is already inside.
            return new Point(
                x: newPosition.X - position.X,
                y: newPosition.Y - position.Y);
        }
    }
}

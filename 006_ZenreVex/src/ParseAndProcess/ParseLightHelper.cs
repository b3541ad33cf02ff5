/*
 * Light-parses hand-history text into a HandLightParseResult, either with a given room's parser or
 * by detecting the format. Without a room, the parser that was last detected is tried first
 * through CanParse. Only if it declines is each known parser probed, and the one found is stored
 * in the shared static LastParser. The ParseLightOrCatch overloads log any exception through
 * LogExceptionUnique and return null, while ParseLight throws HandParsingException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class ParseLightHelper
    {
        /// <summary>
        /// This static field is shared by every call and is set only when ParseLight detects a
        /// format. It is cloned before use, so the stored instance itself never runs LightParse.
        /// </summary>
        public static IHHParser LastParser;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLight(StringBuilder hh,
            Rooms room,
            List<string> strokes = null)
        {
            var parser = ParserSelector.GetParser(room);
            // Strokes are split from the text only when the caller passed none. GetParser(room)
            // throws for a room without a parser, and that exception propagates from here.
            return parser.LightParse(hh, strokes ?? hh.GetStrokes());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLightOrCatch(string hh,
            Rooms room,
            List<string> strokes = null)
        {
            return ParseLightOrCatch(new StringBuilder(hh), room, strokes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLightOrCatch(StringBuilder hh,
            Rooms room,
            List<string> strokes = null)
        {
            try
            {
                return ParseLight(hh, room, strokes);
            }
            catch (Exception ex)
            {
                // The room is put into the log text. Returning null gives the caller no result
                // instead of an exception.
                LogSessions.Main.LogExceptionUnique("in ParseLightOrCatch by room = " + room, ex);
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLightOrCatch(string hh,
            List<string> strokes = null,
            Rooms? room = null)
        {
            return ParseLightOrCatch(new StringBuilder(hh), strokes, room);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLightOrCatch(StringBuilder hh,
            List<string> strokes = null,
            Rooms? room = null)
        {
            try
            {
                return ParseLight(hh, strokes, room);
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogExceptionUnique("in ParseLightOrCatch", ex);
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLight(StringBuilder hh,
            List<string> strokes = null,
            Rooms? room = null)
        {
            try
            {
                // An explicit room skips both LastParser and detection.
                if (room != null)
                    return ParserSelector.GetParser(room.Value).LightParse(hh, strokes ?? hh.GetStrokes());

                if (strokes == null)
                    strokes = hh.GetStrokes();

                // The null-conditional comparison is false both when no parser has been stored yet
                // and when the stored one rejects the text.
                if (LastParser?.CanParse(hh, strokes) == true)
                    return LastParser.Clone().LightParse(hh, strokes);

                // A null result means that no parser in ParserSelector's fixed probing order
                // accepted the text.
                var parser = ParserSelector.GetParser(hh, strokes);
                if (parser != null)
                {
                    LastParser = parser;
                    return parser.LightParse(hh, strokes);
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the try is wrapped together with the hand text, including
                // GetParser(room)'s InvalidOperationException.
                throw new HandParsingException("in ParseLight", hh?.ToString(), ex);
            }

            // This is reached only when detection finds no parser. The throw sits outside the try,
            // so it is not wrapped a second time.
            throw new HandParsingException("No appropriate parser for the given hh", hh.ToString());
        }
    }
}

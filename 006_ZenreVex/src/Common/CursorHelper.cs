/*
 * Builds WPF cursors: a hand cursor from a .cur file beside the executable, and cursors made from
 * .ico resources by rewriting the icon header into cursor form with a chosen hotspot. Both stream
 * methods return a MemoryStream at position 0, ready for the Cursor constructor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
	public class CursorHelper
	{
		private static Cursor _handCursor;
		public static Cursor HandCursor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_handCursor == null)
				{
					// Loaded once on first use from the application's base directory.
					_handCursor = new Cursor(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cursor1.cur"));
				}
				return _handCursor;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Stream GetCursorFromICO(Uri uri, byte hotspotx, byte hotspoty)
		{
			var stream = Application.GetResourceStream(uri).Stream;
			var buffer = new byte[stream.Length];
			stream.Read(buffer, 0, (int)stream.Length);

			var memoryStream = new MemoryStream();

			// In the ICO/CUR format, byte 2 is the file type (1 icon, 2 cursor); in the first
			// directory entry, bytes 10 and 12 are where a cursor keeps its hotspot x and y.
			buffer[2] = 2;
			buffer[10] = hotspotx;
			buffer[12] = hotspoty;

			memoryStream.Write(buffer, 0, (int)stream.Length);
			memoryStream.Position = 0;

			return memoryStream;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Stream GetCURFromICOAlternativeMethod(Uri uri, byte hotspotx, byte hotspoty)
		{
			Stream str = Application.GetResourceStream(uri).Stream;
			var buffer = new byte[str.Length];

			var memoryStream = new MemoryStream();
			// New 6-byte header: reserved 0, type 2 for cursor, and an image count of 1 whatever
			// the source declares.
			memoryStream.WriteByte(0);
			memoryStream.WriteByte(0);
			memoryStream.WriteByte(2);
			memoryStream.WriteByte(0);
			memoryStream.WriteByte(1);
			memoryStream.WriteByte(0);

			str.Position = 6;
			str.Read(buffer, 0, 4);
			memoryStream.Write(buffer, 0, 4);
			memoryStream.WriteByte(hotspotx);
			memoryStream.WriteByte(0);
			memoryStream.WriteByte(hotspoty);
			memoryStream.WriteByte(0);
			// Skips the source's planes and bit-count fields, which the hotspot replaced; 14 bytes
			// are now consumed, so a 1,000-byte icon leaves 986 bytes to copy.
			str.Position += 4;
			var lastBuff = (int)str.Length - 14;
			str.Read(buffer, 0, lastBuff);
			memoryStream.Write(buffer, 0, lastBuff);
			memoryStream.Position = 0;
			return memoryStream;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Cursor GetCursorFromUri(string uriPath) => new Cursor(GetCURFromICOAlternativeMethod(new Uri(uriPath), 15, 15));
	}
}

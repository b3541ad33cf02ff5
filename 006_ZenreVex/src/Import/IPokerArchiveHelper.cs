/*
 * Writes iPoker hand histories to a file and splits such text back into single games.
 * WriteHandsIntoFile creates a missing file with an XML declaration and the first hand's general
 * block, then appends each hand's game element through one writer. SplitGames reverses this by
 * pairing each game with the general block that precedes the games.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	public class IPokerArchiveHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteHandsIntoFile(string fileName, IEnumerable<Hand> hands)
		{
			Hand prevHand = null;
			StreamWriter sw = null;

			try
			{
				foreach (var hand in hands)
				{
					// The header is written only before the first hand and only for a missing
					// file, so an existing file keeps its own general block.
					if (prevHand == null && !File.Exists(fileName))
					{
						InitializeXml(fileName, hand);
					}

					prevHand = hand;

					// The writer is opened after InitializeXml has finished writing the file, and
					// once for all hands.
					if (sw == null)
					{
						sw = File.AppendText(fileName);
					}

					WtiteHand(sw, hand);
				}
			}
			catch (Exception exception)
			{
				// Errors are logged and swallowed; hands appended before the failure remain in the
				// file.
				Logger.Main.LogExceptionUnique("In WriteHandsIntoFile", exception, "writehands");
			}
			finally
			{
				sw?.Dispose();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WtiteHand(StreamWriter sw, Hand hand)
		{
			// Takes the text from the first game start tag through the first closing game tag
			// after it.
			var startPosition = hand.HHString.IndexOf("<game gamecode=", StringComparison.Ordinal);
			var endPosition = hand.HHString.IndexOf("</game>", startPosition, StringComparison.Ordinal) + "</game>".Length;
			sw.WriteLine(hand.HHString.Substring(startPosition, endPosition - startPosition));
		}

		/// <summary>
		/// The hands of an iPoker file, as WriteHandsIntoFile writes them back: each game with the
		/// session's general before it (the hero's nickname, the table, the currency and blinds).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IEnumerable<string> SplitGames(string text)
		{
			int gameStart = text.IndexOf("<game gamecode=", StringComparison.Ordinal);
			int generalStart = text.IndexOf("<general>", StringComparison.Ordinal);
			// The general block is used only when it appears before the first game; otherwise each
			// game is returned alone.
			string general = generalStart != -1 && generalStart < gameStart
				? text.Substring(generalStart, text.IndexOf("</general>", generalStart, StringComparison.Ordinal) + "</general>".Length - generalStart) + "\n"
				: "";
			while (gameStart != -1)
			{
				int gameEnd = text.IndexOf("</game>", gameStart, StringComparison.Ordinal);
				// A game without a closing tag ends the sequence, so trailing unterminated text is
				// dropped.
				if (gameEnd == -1)
					yield break;
				gameEnd += "</game>".Length;
				yield return general + text.Substring(gameStart, gameEnd - gameStart);
				gameStart = text.IndexOf("<game gamecode=", gameEnd, StringComparison.Ordinal);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void InitializeXml(string fileName, Hand hand)
		{
			string xmlContents  = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";

			// The header holds the XML declaration followed by the first general block of the
			// given hand.
			var startGeneralPosition = hand.HHString.IndexOf("<general>", StringComparison.Ordinal);
			var endGeneralPosition = hand.HHString.IndexOf("</general>", StringComparison.Ordinal) + "</general>".Length;
			xmlContents += "\n" + hand.HHString.Substring(startGeneralPosition, endGeneralPosition - startGeneralPosition);

			File.WriteAllText(fileName, xmlContents);
		}
	}
}

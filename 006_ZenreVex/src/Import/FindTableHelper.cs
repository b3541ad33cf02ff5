/*
 * Finds the window handle of the table where a hand was played, by searching for a window whose
 * title matches the hand's table name. FindTable tries the room's own window class first and then
 * room-specific fallbacks. Each fallback runs only while the handle is still zero, and zero is
 * returned when nothing matches. IsTableMatch decides whether a title belongs to the table name,
 * rejecting titles where the name is only the start of another numbered table.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	public class FindTableHelper : IFindTable
	{
		public nint FindTable(Hand hand)
		{
			IntPtr tableHwnd;
			if (hand.Room == Rooms.Pacific)
			{
				// Pacific tables use their own search, first with the room's class, then with a Qt
				// window class.
				tableHwnd = WinApiHelper.FindTablePacific(x => IsTableMatch(hand.TableName, hand.Room, x),
					hand.Room.GetClassName());
				if (tableHwnd == IntPtr.Zero)
					tableHwnd = WinApiHelper.FindTablePacific(x => IsTableMatch(hand.TableName, hand.Room, x),
						"Qt5QWindowIcon");
			}
			else
			{
				tableHwnd = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x), hand.Room.GetClassName());
			}

			// iPoker tries two Qt window classes in turn after its own class.
			if (hand.Room == Rooms.IPoker && tableHwnd == IntPtr.Zero)
			{
				tableHwnd = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x),
					"Qt5QWindowIcon");
				if (tableHwnd == IntPtr.Zero)
					tableHwnd = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x),
						"Qt5QWindowOwnDCIcon");
			}

			if (hand.Room == Rooms.WinningPokerNetwork && tableHwnd == IntPtr.Zero)
			{
				// Without a class name, the search covers windows of any class.
				tableHwnd = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x));
			}

			// This last fallback applies to every room.
			if (ConfigHudGeneral.I.EnableHudBasedOnConvertedHh && tableHwnd == IntPtr.Zero)
			{
				tableHwnd = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x));
			}

			return tableHwnd;
		}

		//Проверка на совпадение таблицы

		public bool IsTableMatch(string tableName, Rooms room, string tableTitle)
		{
			// The search is ordinal, so case must match exactly.
			var r = tableTitle.IndexOf(tableName, StringComparison.Ordinal);
			if (r == -1)
				return false;

			// PokerStars titles are accepted on any substring match.
			if (room == Rooms.PokerStars)
				return true;

			var reader = new StringReader(tableTitle);
			reader.SkipTo(r + tableName.Length);
			var tableNum = reader.ReadIntFromCurrent(true);
			// A number right after the name points to another table: the name "Table 1" in the
			// title "Table 12" reads 2 and is rejected.
			if (tableNum != null) //check for digits
				return false;

			// WinningPokerNetwork titles are also rejected when a number follows a dash after the
			// name.
			if (room == Rooms.WinningPokerNetwork && (reader.Next(" -") || reader.Next("-")))
			{
				var notNeeded = reader.SkipAfter("- ").ReadIntFromCurrent(true); //check for the table numbe after '-' 
				if (notNeeded != null)
					return false;
			}

			if (tableName.EndsWithInteger())
			{
				return true; //игнорим если названии стола полностью соответствует маске
			}
			else
			{
				reader = new StringReader(tableTitle).SkipTo(r + tableName.Length);
				if (reader.Current == ' ')
				{
					// A number below 100 after a space is rejected. When no number is read, the
					// nullable comparison is false and the title is accepted.
					var strTableNum = reader.Skip(1).ReadIntFromCurrent(true);
					const int minTableNumOnScreen = 100; //min count of tables in one tourney	
					if (strTableNum < minTableNumOnScreen)
						return false;
				}
			}

			return true;
		}
	}
}

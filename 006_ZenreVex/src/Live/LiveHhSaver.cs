/*
 * Appends raw hand-history text to a per-table text file under Directory, laid out as
 * room\year\month\day\table.txt. Writes are serialized by a per-instance lock, so only calls
 * through the same saver are ordered against each other.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Common;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
	public class LiveHhSaver : ILiveHandsSaver
	{
		public string Directory;
		private object locker = new object();

		public void SaveLiveHh(string hh, DateTime datePlayer, string tableName, string roomName)
		{
			lock (locker)
			{
				string path = $@"{Directory}\{GetFileName(hh, datePlayer, tableName, roomName)}";

				try
				{
					DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(path));
					// When the file already exists, a blank line is written before the new hand to
					// separate it from earlier hands.
					if (File.Exists(path))
						File.AppendAllText(path, Environment.NewLine + Environment.NewLine + hh);
					else
						File.AppendAllText(path, hh);
				}
				catch (IOException)
				{
					// After an IOException the writer waits 100 ms and retries the same steps
					// once, and a second failure propagates to the caller.
					Task.Delay(100).Wait();
					DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(path));
					if (File.Exists(path))
						File.AppendAllText(path, Environment.NewLine + Environment.NewLine + hh);
					else
						File.AppendAllText(path, hh);
				}
			}
		}

		private static string GetFileName(string hh, DateTime datePlayer, string tableName, string roomName)
		{
			// Month and day are not zero-padded, so month 3 and day 5 give the folders "3" and
			// "5".
			return $@"{roomName}\{datePlayer.Year}\{datePlayer.Month}\{datePlayer.Day}\{tableName}.txt";
		}
	}
}

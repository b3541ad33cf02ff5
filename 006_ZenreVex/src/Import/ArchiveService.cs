using System;
using System.IO;
using ZenreVex.Common;

namespace ZenreVex.Import
{
	/// <summary>
	/// Moves imported hand-history files into the archive folder.
	/// </summary>
	public class ArchiveService
	{
		/// <summary>
		/// fs is the caller's open stream on the file (or null); it is closed first, so the move is
		/// not blocked by it. A file of the same name already in the archive is kept: the new one
		/// gets a time suffix.
		/// </summary>
		public void ArchiveFile(string file, string archiveDirectory, FileStream fs, bool toLog)
		{
			fs?.Dispose();
			Directory.CreateDirectory(archiveDirectory);
			string target = Path.Combine(archiveDirectory, Path.GetFileName(file));
			if (File.Exists(target))
			{
				target = Path.Combine(archiveDirectory, Path.GetFileNameWithoutExtension(file) + "_" + DateTime.Now.Ticks + Path.GetExtension(file));
			}
			File.Move(file, target);
			if (toLog)
			{
				LogSessions.AutoImport.LogMessage($"File {file} archived to {target}");
			}
		}
	}
}

/*
 * Writes entities as encrypted protobuf files and reads either encrypted or plain files, choosing
 * by file extension. Loading uses a key and IV held in static fields that switch to an obsolete
 * pair when a load fails.
 */
using Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZenreVex.Model
{
	public class LockedObjectHelper
	{
		/// <summary>
		/// Swapped together between the current and obsolete pairs; a swap persists for later
		/// loads.
		/// </summary>
		private static byte[] key = PacksProvider.Key;
		private static byte[] iv = PacksProvider.IV;

		public static string SaveLockedEntity<T>(T entity, string dir) where T : ZenreVex.Common.MultiEntity
		{
			DirectoryHelper.CreateIfNotExists(dir);
			string file = String.Format("{0}\\{1}", dir, SavingByNameIdService.GetFileName(entity.Name, entity.Id, PathsProvider.GetExtensionLocked<T>()));

			// Saving always uses the current pair, whatever the static fields hold.
			File.WriteAllBytes(file, ClientServerCommon.SymmetricCryptHelper.Encrypt(ProtoHelper.SerializeToBytes(entity), PacksProvider.Key, PacksProvider.IV));
			return file;
		}

		public static T LoadLockedEntity<T>(string path)
		{
			try
			{
				return ProtoHelper.Deserialize<T>(ClientServerCommon.SymmetricCryptHelper.Decrypt(File.ReadAllBytes(path), key, iv));
			}
			catch (FileNotFoundException)
			{
				// A missing file is rethrown without trying the other pair.
				throw;
			}
			catch (Exception)
			{
				// Any other failure flips both fields and retries once; a second failure
				// propagates. Example: after a flip, a file using the current pair fails, flips
				// back and then loads.
				key = key == PacksProvider.Key ? PacksProvider.KeyObsolete : PacksProvider.Key;
				iv = iv == PacksProvider.IV ? PacksProvider.IVObsolete : PacksProvider.IV;
				return ProtoHelper.Deserialize<T>(ClientServerCommon.SymmetricCryptHelper.Decrypt(File.ReadAllBytes(path), key, iv));
			}
		}

		public static T DecryptAndLoad<T>(string path)
		{
			// Files without the locked extension load as plain protobuf.
			if (path.EndsWith(PathsProvider.GetExtensionLocked<T>()))
				return LoadLockedEntity<T>(path);
			return new SaveLoadObjectProto().LoadObject<T>(path);
		}

		public static IEnumerable<string> GetMultiEntityFiles<T>(string dir, SearchOption searchOption)
		{
			// Locked files are listed first; Union drops any path both patterns return.
			return Directory.GetFiles(dir, "*" + PathsProvider.GetExtensionLocked<T>(), searchOption)
				.Union(Directory.GetFiles(dir, "*" + PathsProvider.GetExtension<T>(), searchOption));
		}
	}
}

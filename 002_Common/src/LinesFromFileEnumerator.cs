/*
 * Reads a text file one line at a time through the IEnumerator contract. No reader exists until
 * Reset opens the file, so MoveNext returns false before Reset is called, after Dispose, and when
 * the file does not exist. Each line read is passed through StringExtensions.RemoveStrokeEndings
 * before it becomes Current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace Common
{
    public class LinesFromFileEnumerator : IEnumerator<string>
    {
        private readonly string path;

        private FileStream stream;
        private StreamReader reader;

        private string current;

        public LinesFromFileEnumerator(string path)
        {
            this.path = path;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // The stream and reader may be null if Reset was never called or the file was missing.
            try
            {
                stream?.Dispose();
                reader?.Dispose();
            }
            finally
            {
                // Clearing the reader makes any later MoveNext return false until Reset runs
                // again.
                reader = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveNext()
        {
            try
            {
                string result = null;
                try
                {
                    // A null reader also gives null here, so the method ends with false.
                    result = reader?.ReadLine();
                }
                catch (Exception)
                {
                    // Any read error ends the enumeration.
                    return false;
                }

                if (result != null)
                {
                    Current = StringExtensions.RemoveStrokeEndings(result);
                    return true;
                }
            }
            catch (ObjectDisposedException e)
            {
                // ignored
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {

            // Closes any file already open, so calling Reset again restarts from the first line.
            Dispose();

            if (File.Exists(path))
            {
                // FileShare.ReadWrite lets other processes keep reading and writing the file while
                // it is open here.
                stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                reader = new StreamReader(stream);
            }
        }

        public string Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Keeps the last line read even after MoveNext has returned false.
                return current;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                current = value;
            }
        }

        object IEnumerator.Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Current;
            }
        }
    }
}

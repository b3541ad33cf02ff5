/*
 * Executes an Npgsql command's query at construction and exposes the open reader as Dr; disposal
 * closes the reader and disposes the command.
 */
using System;
using Npgsql;

namespace Common
{
   public class CancelableDataReaderProxy : IDisposable
   {
      private readonly NpgsqlCommand cmd;
      public readonly NpgsqlDataReader Dr;

      public CancelableDataReaderProxy(NpgsqlCommand cmd)
      {
         this.cmd = cmd;
         Dr = cmd.ExecuteReader();
      }

      public void Dispose()
      {
         // Read consumes a row here; if one was still available, the command is cancelled before
         // the reader closes, and any exception on that path is ignored.
         if (Dr.Read())
         {
            try
            {
               cmd.Cancel();
               cmd.Dispose();
               Dr.Close();
            }
            catch (Exception)
            {
            }
         }
         else
         {
            Dr.Close();
            cmd.Dispose();
         }
      }

   }
}

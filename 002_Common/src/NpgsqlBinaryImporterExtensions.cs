using Npgsql;

namespace Common
{
    public static class NpgsqlBinaryImporterExtensions
    {
        /// <summary>
        /// Aborts the COPY: the rows written so far are dropped. (Npgsql 4.1 has no Cancel of its
        /// own; an importer closed without Complete rolls the import back.)
        /// </summary>
        public static void Cancel(this NpgsqlBinaryImporter importer)
        {
            importer.Dispose();
        }
    }
}

namespace ZenreVex.Model
{
    /// <summary>
    /// Names an entity's file by its name and id, so two entities of one name get two files.
    /// </summary>
    public static class SavingByNameIdService
    {
        public static string GetFileName(string name, int id, string extension)
        {
            return name + "_" + id + extension;
        }
    }
}

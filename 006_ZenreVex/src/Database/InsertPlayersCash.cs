namespace ZenreVex.Database
{
    using global::Common;

    /// <summary>
    ///     Собирает игроков и записывает их одним запросом, который строит GetQuery.
    /// </summary>
    public abstract class InsertPlayersCash
    {
        public virtual void Add(DataModel.Player player)
        {
            GetBulkStr(player);
        }

        public abstract void GetBulkStr(DataModel.Player player);

        public virtual void Execute()
        {
            GetQuery().ExecuteNonQuery();
        }

        public abstract string GetQuery();
    }
}

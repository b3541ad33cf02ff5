namespace ZenreVex.Database
{
    using global::Common;

    public class RegHelperProvider
    {
        #region Constants and Fields

        /// <summary>
        ///     Провайдер Reg статистики который используется поумолчанию.
        /// </summary>
        private static IRegHelper regDataProvider;

        #endregion

        #region Public Properties

        /// <summary>
        ///     Получает провайдер Reg статистики который используется поумолчанию.
        /// </summary>
        public static IRegHelper Current
        {
            // The provider is resolved from Workflow on first use and cached; this is not
            // synchronized, so two first calls may both resolve it.
            get { return regDataProvider ?? (regDataProvider = Workflow.Get<IRegHelper>()); }
        }

        #endregion
    }
}

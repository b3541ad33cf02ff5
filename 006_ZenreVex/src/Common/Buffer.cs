namespace ZenreVex.Common
{
    /// <summary>
    /// The program's own clipboard for copy and paste inside the editors: holds the last data set.
    /// </summary>
    public static class Buffer
    {
        private static object data;

        public static void SetData(object value)
        {
            data = value;
        }

        /// <summary>
        /// The data held when it is a T, else default(T).
        /// </summary>
        public static T GetData<T>()
        {
            return data is T value ? value : default(T);
        }

        public static bool HasData<T>()
        {
            return data is T;
        }
    }
}

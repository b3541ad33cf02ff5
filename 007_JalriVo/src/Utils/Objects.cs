namespace JalriVo.Utils
{
    public static class Objects
    {
        /// <summary>
        /// True when the object is not null.
        /// </summary>
        public static bool Exist(object obj)
        {
            return obj != null;
        }
    }
}

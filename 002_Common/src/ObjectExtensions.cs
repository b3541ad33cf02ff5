namespace Common
{
    public static class ObjectExtensions
    {
        /// <summary> obj.Cast&lt;T&gt;() is (T)obj, usable in a chain of calls. </summary>
        public static T Cast<T>(this object obj)
        {
            return (T)obj;
        }

        /// <summary> The value (a number, or text holding one) as an int. </summary>
        public static int ToInt(this object obj)
        {
            return System.Convert.ToInt32(obj);
        }

        /// <summary> Runs the action on the object and returns the object, for use inside an expression. </summary>
        public static T Do<T>(this T obj, System.Action<T> action)
        {
            action(obj);
            return obj;
        }
    }
}

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// An object of the 2.0 format that knows the current object it becomes.
    /// </summary>
    public interface IOldConvert<TNew>
    {
        TNew Convert();
    }
}

namespace ZenreVex.Common
{
    /// <summary>
    /// Turns a member's value into the text written to the log (see ConverterAttribute).
    /// </summary>
    public interface ILogConverter
    {
        string Convert(object obj);
    }
}

namespace ZenreVex.Common
{
    /// <summary>
    /// Writes a member's value for the log (ConverterAttribute names the converter of a member).
    /// </summary>
    public interface ILogConverter
    {
        string Convert(object obj);
    }
}

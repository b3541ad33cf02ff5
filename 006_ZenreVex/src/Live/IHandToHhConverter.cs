using ZenreVex.ParseAndProcess;

namespace ZenreVex.Live
{
    /// <summary>
    /// Writes a hand as hand history text.
    /// </summary>
    public interface IHandToHhConverter
    {
        string Convert(Hand hand);
    }
}

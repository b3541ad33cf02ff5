namespace Macro
{
    /// <summary>
    /// Equity runner shared through HandEvaluatorValuesProvider; nothing calls any member of it yet.
    /// </summary>
    public class EquityRunner
    {
    }
}

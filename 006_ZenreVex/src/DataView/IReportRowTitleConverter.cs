namespace ZenreVex.DataView
{
    /// <summary>
    /// Turns the title of a report row (a position, a stack size range, a buy-in ...) into the text
    /// shown in the report (ReportRowTitleConverter).
    /// </summary>
    public interface IReportRowTitleConverter
    {
        bool CanConvert(object rowTitle);

        string Convert(object rowTitle);
    }
}

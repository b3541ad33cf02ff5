/*
 * Lists the two formats a preflop range can be exported in.
 */
namespace ZenreVex.DataView.Services
{
    public enum ExportPreflopRangeFormats
    {
        CardrunnersEV,
        SimplePostflop
    }
}

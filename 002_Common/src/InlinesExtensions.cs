/*
 * Appends a Run or a LineBreak to an InlineCollection; AddRun returns the new Run for further
 * styling, and AddLinebreak returns the collection for chaining.
 */
using System.Windows.Documents;

namespace Common;

public static class InlinesExtensions
{
    public static Run AddRun(this InlineCollection col, string text)
    {
        Run newRun = new Run(text);
        col.Add(newRun);
        return newRun;
    }

    public static InlineCollection AddLinebreak(this InlineCollection col)
    {
        col.Add(new LineBreak());
        return col;
    }
}

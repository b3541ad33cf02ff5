/*
 * Flags for a hand view: whether to assign a replayer and whether to show the date played.
 */
namespace ZenreVex.DataView.Controls
{
    public class HandViewOptions
    {
        public bool AssignReplayer { get; set; }
        public bool DisplayDatePlayed { get; set; }
    }
}


/*
 * Pairs a chip value with a file name; as a struct it is copied on assignment.
 */
namespace ZenreVex.Replayer.Chips
{
    public struct ReplayerChip
    {
        public double Value;
        public string FileName;
    }
}

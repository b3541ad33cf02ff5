using System;

namespace ZenreVex.Database
{
    /// <summary>
    /// Kinds of database the program reads: side trackers (HM1, HM2, PT4), the older H2N2 and its
    /// own H2N3. Flags, so a dialog can accept several at once.
    /// </summary>
    [Flags]
    public enum DatabaseTypes
    {
        HM1 = 1,
        HM2 = 2,
        PT4 = 4,
        H2N2 = 8,
        H2N3 = 16
    }
}

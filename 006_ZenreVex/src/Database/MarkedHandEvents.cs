using ZenreVex.ParseAndProcess;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
    /// <summary>Published after a hand has been marked.</summary>
    public class HandMarked : CompositePresentationEvent<Hand>
    {
    }

    /// <summary>Published after a hand's mark has been removed.</summary>
    public class HandUnmarked : CompositePresentationEvent<Hand>
    {
    }
}

using Microsoft.Practices.Prism.Events;

namespace ZenreVex
{
    /// <summary>Published once the main window has loaded.</summary>
    public class ApplicationLoaded : CompositePresentationEvent<object>
    {
    }
}

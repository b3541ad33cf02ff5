using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Published by UncheckedHandsService when the number of hands to check of a player changes
    /// (notes icons show it).
    /// </summary>
    public class UncheckedHandsCountChanged : CompositePresentationEvent<UncheckedHandsCountChangedEventArgs>
    {
    }
}

using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    /// <summary>Published when an action row becomes selected.</summary>
    public class ActionRowSelected : CompositePresentationEvent<ActionRowViewModel>
    {
    }

    /// <summary>Published when an action row stops being selected.</summary>
    public class ActionRowUnselected : CompositePresentationEvent<ActionRowViewModel>
    {
    }

    /// <summary>Published after an action row has been removed from a street.</summary>
    public class ActionRowRemoved : CompositePresentationEvent<ActionRowViewModel>
    {
    }

    /// <summary>Published after an action has been added to a row.</summary>
    public class ActionAdded : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }

    /// <summary>Published after an action has been removed from a row.</summary>
    public class ActionRemoved : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }

    /// <summary>Published when an action becomes selected.</summary>
    public class ActionInFilterSelected : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }

    /// <summary>Published when an action stops being selected.</summary>
    public class ActionInFilterUnselected : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }
}

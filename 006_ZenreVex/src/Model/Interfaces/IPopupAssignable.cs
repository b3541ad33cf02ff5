namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Content that can open a popup of its own when clicked in the HUD.
    /// </summary>
    public interface IPopupAssignable
    {
        int AssignedPopupId { get; set; }

        bool IsPopupAssigned { get; set; }
    }
}

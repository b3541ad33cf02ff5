namespace ZenreVex.Model
{
    /// <summary>
    /// A profile that holds a popup layout (popup and HUD profiles).
    /// </summary>
    public interface IHasPopup
    {
        Popup Popup { get; set; }
    }
}

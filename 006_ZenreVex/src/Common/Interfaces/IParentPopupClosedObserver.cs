namespace ZenreVex.Common
{
    /// <summary> Told when the popup holding its element closes (PopupHelper). </summary>
    public interface IParentPopupClosedObserver
    {
        void OnParentPopupClosed();
    }
}

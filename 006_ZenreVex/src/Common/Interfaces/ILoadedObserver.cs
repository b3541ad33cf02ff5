namespace ZenreVex.Common
{
    /// <summary> A view model told when its view has loaded. </summary>
    public interface ILoadedObserver
    {
        void OnLoaded();
    }
}

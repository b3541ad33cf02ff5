namespace ZenreVex.Common
{
    /// <summary>
    /// Takes an item of type T dropped onto it.
    /// </summary>
    public interface IDropReceiver<T>
    {
        void Receive(T item);
    }
}

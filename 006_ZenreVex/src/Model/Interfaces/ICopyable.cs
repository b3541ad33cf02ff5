namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Takes over the values of another instance of the same type.
    /// </summary>
    public interface ICopyable<T>
    {
        void CopyFrom(T other);
    }
}

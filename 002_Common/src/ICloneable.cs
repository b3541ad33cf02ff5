namespace Common
{
    /// <summary> An object that makes a copy of itself. </summary>
    public interface ICloneable<T>
    {
        T Clone();
    }

    /// <summary> An object known by a numeric id. </summary>
    public interface IHasId
    {
        int Id { get; }
    }
}

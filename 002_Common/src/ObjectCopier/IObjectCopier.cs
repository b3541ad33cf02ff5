namespace Common.ObjectCopier
{
    /// <summary> Makes deep copies of objects. </summary>
    public interface IObjectCopier
    {
        T Clone<T>(T obj);
    }
}

namespace Common
{
    /// <summary>
    /// Saves an object to a file and loads it back, in the format of the implementation
    /// (SaveLoadObjectProto, SaveLoadObjectXML, SaveLoadObjectJson).
    /// </summary>
    public interface ISaveLoadObjectService
    {
        T LoadObject<T>(string path);

        /// <summary> Like LoadObject, but logs a failure and returns default(T). </summary>
        T TryLoadObject<T>(string path);

        void SaveObject<T>(string path, T obj);

        /// <summary> Like SaveObject, but logs a failure instead of throwing. </summary>
        void TrySaveObject<T>(string path, T obj);
    }

    /// <summary>
    /// The Try variants shared by every format: they log what fails and carry on.
    /// </summary>
    public abstract class SaveLoadObjectBase : ISaveLoadObjectService
    {
        public abstract T LoadObject<T>(string path);

        public abstract void SaveObject<T>(string path, T obj);

        public T TryLoadObject<T>(string path)
        {
            try
            {
                return LoadObject<T>(path);
            }
            catch (System.Exception exc)
            {
                Logger.Main.LogException("Error when load " + typeof(T) + " from " + path, exc);
                return default(T);
            }
        }

        public void TrySaveObject<T>(string path, T obj)
        {
            try
            {
                SaveObject(path, obj);
            }
            catch (System.Exception exc)
            {
                Logger.Main.LogException("Error when save " + typeof(T) + " to " + path, exc);
            }
        }
    }
}

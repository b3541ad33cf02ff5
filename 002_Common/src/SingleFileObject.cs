using System;
using System.IO;
using Common.CompositeEvents;

namespace Common
{
    /// <summary>
    /// A settings object kept in one protobuf file of its own, Config\&lt;type name&gt;.cg under the
    /// working directory. Subclasses hold the shared instance in a static I loaded with Load.
    /// </summary>
    public class SingleFileObject<T> : ICloneable<T> where T : SingleFileObject<T>
    {
        public string Path
        {
            get { return Environment.CurrentDirectory + "\\Config\\" + typeof(T).Name + ".cg"; }
        }

        /// <summary>
        /// Returns the object read from Path, or this object with its defaults when the file is
        /// missing or can't be read.
        /// </summary>
        public virtual T Load()
        {
            if (!File.Exists(Path))
                return (T)this;
            return new SaveLoadObjectProto().TryLoadObject<T>(Path) ?? (T)this;
        }

        /// <summary> A deep copy made through protobuf, so only the saved members are copied. </summary>
        public T Clone()
        {
            return ((T)this).CloneByProto();
        }

        /// <summary>
        /// Writes this object to Path (a failure throws) and then publishes SingletonChanged.
        /// </summary>
        public virtual void Save()
        {
            DirectoryHelper.CreateIfNotExists(System.IO.Path.GetDirectoryName(Path));
            new SaveLoadObjectProto().SaveObject(Path, (T)this);
            Workflow.EventAggregator.GetEvent<SingletonChanged<T>>().Publish((T)this);
        }
    }
}

using System.IO;
using ProtoBuf.Meta;

namespace Common
{
    /// <summary>
    /// Protocol buffers files, through the default type model or one given (for example the model
    /// of the older version's classes).
    /// </summary>
    public class SaveLoadObjectProto : SaveLoadObjectBase
    {
        private readonly TypeModel model;

        public SaveLoadObjectProto() : this(RuntimeTypeModel.Default)
        {
        }

        public SaveLoadObjectProto(TypeModel model)
        {
            this.model = model;
        }

        public override T LoadObject<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
                return (T)model.Deserialize(stream, null, typeof(T));
        }

        public override void SaveObject<T>(string path, T obj)
        {
            // Written whole into memory first, so a failing serialization leaves the old file intact.
            using (MemoryStream memory = new MemoryStream())
            {
                model.Serialize(memory, obj);
                File.WriteAllBytes(path, memory.ToArray());
            }
        }
    }
}

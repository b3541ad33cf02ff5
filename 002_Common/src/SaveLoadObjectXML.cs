using System.IO;
using System.Xml.Serialization;

namespace Common
{
    /// <summary>
    /// XML files, through the serializer registered in XmlDynamicSerializers for the type, or a plain
    /// XmlSerializer.
    /// </summary>
    public class SaveLoadObjectXML : SaveLoadObjectBase
    {
        private static XmlSerializer GetSerializer<T>()
        {
            return XmlDynamicSerializers.Get<T>() ?? new XmlSerializer(typeof(T));
        }

        public override T LoadObject<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
                return (T)GetSerializer<T>().Deserialize(stream);
        }

        public override void SaveObject<T>(string path, T obj)
        {
            using (FileStream stream = File.Create(path))
                GetSerializer<T>().Serialize(stream, obj);
        }
    }
}

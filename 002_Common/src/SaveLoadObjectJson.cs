using System.IO;
using Newtonsoft.Json;

namespace Common
{
    /// <summary>
    /// JSON files, written with Json.NET.
    /// </summary>
    public class SaveLoadObjectJson : SaveLoadObjectBase
    {
        public override T LoadObject<T>(string path)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
        }

        public override void SaveObject<T>(string path, T obj)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(obj, Formatting.Indented));
        }
    }
}

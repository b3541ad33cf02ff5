using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace ZenreVex.Common
{
    /// <summary>
    /// JSON text of objects for logs and web answers, through Newtonsoft.Json.
    /// </summary>
    public static class JsonHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToJson(object obj)
        {
            return Serialize(obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}

/*
 * Static JSON helpers on FullSerializer: objects become fsData and then text, while text is parsed
 * to fsData and then deserialized into a T.
 */
using FullSerializer;

namespace Game.GlobalComponent
{
    public class MiamiSerializier
    {
        public static string JSONSerialize(object obj)
        {
            fsSerializer serializer = new fsSerializer();
            fsData data;
            serializer.TrySerialize(obj, out data);
            return data.ToString();
        }

        public static object JSONDeserialize(string str)
        {
            return JSONDeserialize<object>(str);
        }

        public static T JSONDeserialize<T>(string str)
        {
            fsData data = fsJsonParser.Parse(str);
            fsSerializer serializer = new fsSerializer();
            // The result starts as default(T) and is filled in by TryDeserialize.
            T result = default(T);
            serializer.TryDeserialize(data, ref result);
            return result;
        }
    }
}

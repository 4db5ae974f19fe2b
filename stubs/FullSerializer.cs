// Stand-in for the FullSerializer library: the members MiamiSerializier calls, with the JSON work
// handed to Newtonsoft.Json (public fields and properties).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public class fsData
    {
        internal JToken token;
        public override string ToString() { return token.ToString(Formatting.None); }
    }

    public static class fsJsonParser
    {
        public static fsData Parse(string input) { return new fsData { token = JToken.Parse(input) }; }
    }

    public class fsSerializer
    {
        public bool TrySerialize(object instance, out fsData data)
        {
            data = new fsData { token = JToken.FromObject(instance) };
            return true;
        }

        public bool TryDeserialize<T>(fsData data, ref T instance)
        {
            instance = data.token.ToObject<T>();
            return true;
        }
    }
}

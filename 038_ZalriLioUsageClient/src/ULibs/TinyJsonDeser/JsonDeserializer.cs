using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalriLio.Usage.Client.ULibs.TinyJsonDeser
{
    /// <summary>
    /// Reads JSON text into plain values: objects become dictionaries, arrays lists, and strings,
    /// numbers, booleans and null their .NET values.
    /// </summary>
    internal sealed class JsonDeserializer
    {
        /// <summary>
        /// False when the text is not valid JSON or is not a JSON object.
        /// </summary>
        public bool TryParseObject(string json, out IDictionary<string, object> result)
        {
            result = null;
            if (json == null)
            {
                return false;
            }

            JToken token;
            try
            {
                token = JToken.Parse(json);
            }
            catch (JsonException)
            {
                return false;
            }

            if (!(token is JObject jsonObject))
            {
                return false;
            }

            result = ToDictionary(jsonObject);
            return true;
        }

        private static IDictionary<string, object> ToDictionary(JObject jsonObject)
        {
            return jsonObject.Properties().ToDictionary(property => property.Name, property => ToValue(property.Value));
        }

        private static object ToValue(JToken token)
        {
            switch (token)
            {
                case JObject jsonObject:
                    return ToDictionary(jsonObject);
                case JArray jsonArray:
                    return jsonArray.Select(ToValue).ToList();
                case JValue jsonValue:
                    return jsonValue.Value;
                default:
                    return null;
            }
        }
    }
}

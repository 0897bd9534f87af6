/*
 * Converts objects to and from JSON text with one shared set of Newtonsoft.Json settings, which
 * the static constructor builds once before any method runs. ToJson and FromJson are extension
 * methods that both use these settings. GetJsonValueByCode reads one top-level property from a
 * JSON object string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace COM.Utils
{
    public static class JsonUtils
    {
        private static JsonSerializerSettings _jsonSettings;

        static JsonUtils()
        {
            // Dates are written in this pattern, with no T separator and no time-zone offset, and
            // FromJson reads dates through the same converter.
            IsoDateTimeConverter converter = new IsoDateTimeConverter()
            {
                  DateTimeFormat = "yyyy-MM-dd HH:mm:ss" 
            };

            // With these settings, unknown JSON properties are skipped on read, null-valued
            // members are left out on write, and a reference loop skips the repeated member
            // instead of failing.
            _jsonSettings = new JsonSerializerSettings
                    {
                        MissingMemberHandling = MissingMemberHandling.Ignore,
                        NullValueHandling = NullValueHandling.Ignore,
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            _jsonSettings.Converters.Add(converter);
        }

        public static string ToJson(this object obj)
        {
            try
            {
                // A null object gives a null string rather than the JSON text "null".
                if (obj == null)
                    return null;

                return JsonConvert.SerializeObject(obj, _jsonSettings);
            }
            catch
            {
                throw;
            }
        }

        public static T FromJson<T>(this string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json, _jsonSettings);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 通过code获取Json的值
        /// </summary>
        /// <param name="json"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetJsonValueByCode(string json,string code)
        {
            // JObject.Parse needs the text to be a JSON object at its root, so an array or a
            // scalar fails here.
            JObject jo = JObject.Parse(json);
            return jo[code].Value<string>();

        }
    }
}

/*
 * Turns one JSON string holding separator-delimited tokens into a List<string> during Json.NET
 * deserialization. The separator characters are fixed when the converter is constructed, and the
 * converter only reads, never writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using Newtonsoft.Json;

namespace EvtaRel
{
    public class StringSplitToListConverter : JsonConverter
    {
        /// <summary>
        /// Split uses any of these characters, so with ',' and ';' the string "a,b;c" becomes
        /// ["a","b","c"]; "a,,b" keeps an empty middle entry.
        /// </summary>
        private readonly char[] separator;
        public StringSplitToListConverter(char separator1)
        {
            separator = new char[] { separator1 };
        }

        public StringSplitToListConverter(char separator1, char separator2)
        {
            separator = new char[] { separator1, separator2 };
        }

        /// <summary>
        /// False tells Json.NET never to call WriteJson, so this converter only takes part in
        /// reading.
        /// </summary>
        public override bool CanWrite => false;

        public override void WriteJson(
            JsonWriter writer,
            object value,
            JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override object ReadJson(
            JsonReader reader,
            Type objectType,
            object existingValue,
            JsonSerializer serializer)
        {
            var json = serializer.Deserialize<string>(reader);
            // Without this check, an empty string would split into a list holding one empty
            // string.
            if (json.IsNullOrEmpty())
            {
                return new List<string>();
            }

            return json.Split(separator).ToList();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(List<string>).IsAssignableFrom(objectType);
        }
    }
}

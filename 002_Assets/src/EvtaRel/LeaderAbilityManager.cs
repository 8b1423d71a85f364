/*
 * Read-only Json.NET converter that turns one delimited string into a List<Data.AbilityTag>,
 * parsing each token by enum name. The separators come from the constructor, either exactly two or
 * any number through params.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using Newtonsoft.Json;

namespace EvtaRel
{
    public class AbilityTagListConverter : JsonConverter
    {
        private readonly char[] separators;

        public AbilityTagListConverter(char separator1, char separator2)
        {
            separators = new char[] { separator1, separator2 };
        }

        public AbilityTagListConverter(params char[] separators)
        {
            this.separators = separators;
        }

        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return typeof(List<string>).IsAssignableFrom(objectType);
        }

        public override object ReadJson(
            JsonReader reader,
            Type objectType,
            object existingValue,
            JsonSerializer serializer)
        {
            var json = serializer.Deserialize<string>(reader);
            // Empty input gives an empty tag list instead of one empty token, which Enum.Parse
            // would reject.
            if (json.IsNullOrEmpty())
            {
                return new List<Data.AbilityTag>();
            }

            var tagList = json.Split(separators).ToList();
            var abilityTagList = new List<Data.AbilityTag>();
            foreach (var tag in tagList)
            {
                try
                {
                    // Enum.Parse is case-sensitive here and also accepts numeric strings; an empty
                    // token from adjacent separators, as in "X,,Y", throws.
                    var abilityTag = (Data.AbilityTag)Enum.Parse(typeof(Data.AbilityTag), tag);
                    abilityTagList.Add(abilityTag);
                }
                catch (Exception e)
                {
                    // Logs the failure to the console and rethrows, so one bad token stops the
                    // whole read and no partial list is returned.
                    Console.WriteLine(e);
                    throw;
                }
            }

            return abilityTagList;
        }

        public override void WriteJson(
            JsonWriter writer,
            object value,
            JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}

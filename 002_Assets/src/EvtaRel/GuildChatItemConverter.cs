/*
 * Connects guild chat and ranks to Json.NET. The converter reads and writes a GuildChatItem using
 * the JSON shape of the ChatItem it wraps, and GuildRank is a closed set of four ranks ordered
 * Member < Elder < CoLeader < Leader.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvtaRel
{
	public class GuildChatItemConverter : JsonConverter
	{
		public GuildChatItemConverter() { }

		public override bool CanConvert(Type objectType)
		{
			return typeof(GuildChatItem).IsAssignableFrom(objectType);
		}


		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// The payload is read as a plain ChatItem and then wrapped by GuildChatItem.Cast,
			// matching WriteJson, which emits RawItem.
			ChatItem item = serializer.Deserialize<ChatItem>(reader);
			
			return GuildChatItem.Cast(item);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value == null)
			{
				serializer.Serialize(writer, null);
			}
			else
			{
				ChatItem item = (value as GuildChatItem).RawItem;
				// JObject.FromObject uses a default serializer, so the passed serializer's
				// settings are not applied here.
				var t = JObject.FromObject(item);
				t.WriteTo(writer);				
			}
		}
	}

	[JsonConverter(typeof(CustomClassFieldConverter<GuildRank, string>))]
	public class GuildRank : OrderedEnumImpl<GuildRank>
	{
		public static readonly GuildRank Member = new GuildRank("Member", 1);
		public static readonly GuildRank Elder = new GuildRank("Elder", 2);
		public static readonly GuildRank CoLeader = new GuildRank("CoLeader", 3);
		public static readonly GuildRank Leader = new GuildRank("Leader", 4);

		private GuildRank(string name, int order) : base(name, order) { }
	}
}

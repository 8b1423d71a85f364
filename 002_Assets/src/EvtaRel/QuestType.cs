/*
 * QuestType is a closed set of three kinds. QuestKey joins a kind, a name and an index into one
 * dot-separated raw string, and FromRawValue parses that string back.
 */
using Newtonsoft.Json;

namespace EvtaRel
{
	public class QuestType : EnumImpl<QuestType>
	{
		public static readonly QuestType QuestGroup = new QuestType("QuestGroup");
		public static readonly QuestType Quest = new QuestType("Quest");
		public static readonly QuestType Mission = new QuestType("Mission");

		private QuestType(string name) : base(name) { }
	}

	[JsonConverter(typeof(CustomClassFieldConverter<QuestKey, string>))]
	public class QuestKey : DrasaBex.ICustomFieldType<string>
	{
		public QuestKey(QuestType type, string name, int index = 0)
		{
			Type = type;
			Name = name;
			Index = index;
		}

		public QuestType Type { get; private set; }
		public string Name { get; private set; }
		public int Index { get; private set; }

		// reconstruct
		public static QuestKey FromRawValue(string rawValue)
		{
			// The split stops at three parts, so a dot in Name moves into entries[2] and int.Parse
			// throws. For example, "Quest.intro.2" gives name "intro" and index 2.
			var entries = rawValue.Split(new char[] { '.' }, 3);
			var type = QuestType.FromRawValue(entries[0]);
			var name = entries[1];
			var index = int.Parse(entries[2]);
			return new QuestKey(type, name, index);
		}

		public string RawValue => Type + "." + Name + "." + Index;

		public override string ToString() => RawValue;
	}
}

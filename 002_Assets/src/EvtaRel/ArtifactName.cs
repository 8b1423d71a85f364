/*
 * Lets ArtifactName, an EnumImpl string value with no named values of its own, convert from
 * strings. The TypeConverter maps strings through FromRawValue for type-descriptor conversion, and
 * the JSON converter reads and writes the value as a string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;

namespace EvtaRel
{
	public class ArtifactNameConverter : TypeConverter
	{
		public ArtifactNameConverter() : base() { }

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ArtifactName.FromRawValue((string)value);
		}
	}

	[TypeConverter(typeof(ArtifactNameConverter))]
	[JsonConverter(typeof(CustomClassFieldConverter<ArtifactName, string>))]
	public class ArtifactName : EnumImpl<ArtifactName>
	{
		private ArtifactName(string name) : base(name) { }
	}
}

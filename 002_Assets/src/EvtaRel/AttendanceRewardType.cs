/*
 * Defines the attendance reward kinds NewUser, Weekly and Monthly as EnumImpl values. They convert
 * from their name strings through a TypeConverter and are read and written as strings in JSON.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;

namespace EvtaRel
{
	public class AttendanceRewardTypeConverter : TypeConverter
	{
		public AttendanceRewardTypeConverter() : base() { }

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return AttendanceRewardType.FromRawValue((string)value);
		}
	}

	[TypeConverter(typeof(AttendanceRewardTypeConverter))]
	[JsonConverter(typeof(CustomClassFieldConverter<AttendanceRewardType, string>))]
	public class AttendanceRewardType : EnumImpl<AttendanceRewardType>
	{
		public static readonly AttendanceRewardType NewUser = new AttendanceRewardType("NewUser");
		public static readonly AttendanceRewardType Weekly = new AttendanceRewardType("Weekly");
		public static readonly AttendanceRewardType Monthly = new AttendanceRewardType("Monthly");

		/// <summary>
		/// Because the constructor is private, these three fields are the only instances this class
		/// creates.
		/// </summary>
		private AttendanceRewardType(string name) : base(name) { }
	}
}

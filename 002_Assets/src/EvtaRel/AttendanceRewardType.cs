using Newtonsoft.Json;

namespace EvtaRel
{
	[JsonConverter(typeof(CustomClassFieldConverter<AttendanceRewardType, string>))]
	public class AttendanceRewardType : EnumImpl<AttendanceRewardType>
	{
		public static readonly AttendanceRewardType NewUser = new AttendanceRewardType("NewUser");
		public static readonly AttendanceRewardType Weekly = new AttendanceRewardType("Weekly");
		public static readonly AttendanceRewardType Monthly = new AttendanceRewardType("Monthly");

		private AttendanceRewardType(string name) : base(name) { }
	}
}

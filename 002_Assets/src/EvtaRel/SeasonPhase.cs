/*
 * Defines the five season phases as ordered instances whose Order follows the rotation below.
 */
using Newtonsoft.Json;

namespace EvtaRel
{
	[JsonConverter(typeof(CustomClassFieldConverter<SeasonPhase, string>))]
	public class SeasonPhase : OrderedEnumImpl<SeasonPhase>
	{
		// rotation : Preparing -> Running -> Finishing -> Archiving -> Archived
		public static SeasonPhase Preparing = new SeasonPhase("Preparing", 1);
		/// <summary>
		/// Comparisons use Order, so phase &gt;= Finishing holds for Finishing, Archiving and
		/// Archived.
		/// </summary>
		public static SeasonPhase Running = new SeasonPhase("Running", 2);
		public static SeasonPhase Finishing = new SeasonPhase("Finishing", 3);
		public static SeasonPhase Archiving = new SeasonPhase("Archiving", 4);
		public static SeasonPhase Archived = new SeasonPhase("Archived", 5);
		
		private SeasonPhase(string name, int order) : base(name, order) { }
	}
}

/*
 * Loads event quests and quest groups from bundled JSON as raw records, then wraps each raw record
 * in the EventQuestData or EventQuestGroupData constructor, keeping the original string keys.
 * Initialize replaces both dictionaries together, and the constructor runs it once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxmeZa;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Data;
using Timestamp = System.Int64;

namespace ClientMV
{
	public class EventQuestDataRepository
	{
		public EventQuestDataRepository() 
		{
			Initialize();
		}

		public Dictionary<string, EventQuestGroupData> EventQuestGroupDatas { get; private set; }

		public Dictionary<string, EventQuestData> EventQuestDatas { get; private set; }

		public void Initialize()
		{
			var eventQuestDatas = BundleResources.LoadEncodedJson<Dictionary<string, EventQuestRawData>>("Data/EventQuestData");
		
			var eventQuestGroupDatas = BundleResources.LoadEncodedJson<Dictionary<string, EventQuestGroupRawData>>("Data/EventQuestGroupData");

			this.EventQuestDatas = eventQuestDatas.ToDictionary(x => x.Key, x => new EventQuestData(x.Value));
			this.EventQuestGroupDatas = eventQuestGroupDatas.ToDictionary(x => x.Key, x => new EventQuestGroupData(x.Value));
		}
	}
}

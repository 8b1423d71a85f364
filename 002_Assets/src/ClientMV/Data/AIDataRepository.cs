/*
 * Resolves AI settings for an AIMode in two steps. AIModeDataRepository maps the mode to a brain
 * name and a score name, and those names are then looked up in the brain-task table and the score
 * table. Each table is loaded from encoded JSON when its repository is constructed, so creating an
 * AIDataRepository loads all three. An absent name gives null, except that GetAIBrainTasks returns
 * an empty list for an unknown mode.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

using Melvezo;
using IxmeZa;

using EvtaRel;
using EvtaRel.Duel.AI;

namespace ClientMV.Data
{
	public class AIDataRepository
	{
		private AIModeDataRepository Mode;
		private AIBrainDataRepository Brain;
		private AIScoreDataRepository Score;

		public AIDataRepository()
		{
			Mode = new AIModeDataRepository();
			Brain = new AIBrainDataRepository();
			Score = new AIScoreDataRepository();
		}

		public AIScore GetAIScore(AIMode aiMode)
		{
			// An unknown mode returns null without querying Score. A known mode whose score name
			// is absent also returns null, but AIScoreDataRepository.Get logs an error first.
			var modeData = Mode.Get(aiMode);
			if (modeData != null)
			{
				return Score.Get(modeData.Score);
			}

			return null;
		}

		public List<ClientMV.DuelScene.AITask> GetAIBrainTasks(AIMode aiMode)
		{
			var modeData = Mode.Get(aiMode);
			if (modeData != null)
			{
				// This can still be null when the mode exists but its brain name is not in the
				// brain table. The empty list below covers only an unknown mode.
				return Brain.Get(modeData.Brain);
			}

			return new List<ClientMV.DuelScene.AITask>();
		}
	}

	//------------------------------------------------------------------------------------------
	class AIModeDataRepository
	{
		const string DATA_PATH = "Data/AIMode";

		private Dictionary<AIMode, AIModeData> data;

		public AIModeDataRepository()
		{
			Load();
		}

		public void Load()
		{
			// Each call replaces the whole dictionary with the freshly decoded one.
			data = BundleResources.LoadEncodedJson<Dictionary<AIMode, AIModeData>>(DATA_PATH);
		}

		public AIModeData Get(AIMode aiMode)
		{
			if (data.ContainsKey(aiMode))
			{
				return data[aiMode];
			}

			return null;
		}

		public class AIModeData
		{
			public readonly string Brain;
			public readonly string Score;

			[JsonConstructor]
			public AIModeData(string brain, string score)
			{
				Brain = brain;
				Score = score;
			}
		}
	}

	//------------------------------------------------------------------------------------------
	class AIBrainDataRepository
	{
		const string DATA_PATH = "Data/AIBrain";

		private Dictionary<string, List<ClientMV.DuelScene.AITask>> data;

		public AIBrainDataRepository()
		{
			Load();
		}

		public void Load()
		{
			data = BundleResources.LoadEncodedJson<Dictionary<string, List<ClientMV.DuelScene.AITask>>>(DATA_PATH);
		}

		public List<ClientMV.DuelScene.AITask> Get(string name)
		{
			if (data.ContainsKey(name))
			{
				return data[name];
			}

			return null;
		}
	}

	//------------------------------------------------------------------------------------------
	public class AIScoreDataRepository
	{
		const string DATA_PATH = "Data/AIScore";

		private Dictionary<string, AIScore> data;

		public AIScoreDataRepository()
		{
			Load();
		}

		public void Load(bool force = false)
		{
			// Unlike the other two repositories, this one reloads only when forced or when nothing
			// is loaded yet. A forced load rebuilds the table from scratch.
			if ((force == false) && (data != null))
			{
				return;
			}

			data = new Dictionary<string, AIScore>();

			// Each raw per-case integer map is wrapped in an AIScore. If decoding yields null,
			// data stays an empty dictionary, so Get logs and returns null for every name.
			var rawData = BundleResources.LoadEncodedJson<Dictionary<string, EnumDictionary<ScoreCase, int>>>(DATA_PATH);
			if (rawData == null)
			{
				return;
			}

			foreach (var pair in rawData)
			{
				data.Add(pair.Key, new AIScore(pair.Value));
			}
		}

		public AIScore Get(string name)
		{
			if (data.ContainsKey(name))
			{
				return data[name];
			}

			Debug.LogError("AIScore [" + name + "]를 찾지 못하였습니다. 데이터가 올바른지 확인해주세요.");
			return null;
		}
	}
}
